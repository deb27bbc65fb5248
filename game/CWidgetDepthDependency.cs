using UnityEngine;

/// <summary>
/// C widget depth dependency.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class CWidgetDepthDependency : MonoBehaviour 
{
	public UIWidget m_refWidget;
	public int m_depthIncrement = 1;

	private UIWidget m_myWidget;
	/// <summary>
	/// Lets this widget wait for a chained reference widget to settle before copying its depth.
	/// </summary>
	private CWidgetDepthDependency m_refWidgetsDependency = null;
	private bool m_set = false;
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="CWidgetDepthDependency"/> set.
	/// </summary>
	/// <value>
	/// <c>true</c> if set; otherwise, <c>false</c>.
	/// </value>
	public bool Set
	{
		get { return m_set; }
	}
	
	/// <summary>
	/// Unity Awake
	/// </summary>
	void Awake ()
	{
		m_myWidget = GetComponent<UIWidget>();
		
		if(m_refWidget != null)
		{
			m_refWidgetsDependency = m_refWidget.GetComponent<CWidgetDepthDependency>();
		}
	}
	
	/// <summary>
	/// Unity Enable
	/// </summary>
	void OnEnable ()
	{
		// Re-enabling forces depth to be recomputed on the next LateUpdate.
		m_set = false;
	}
	
	/// <summary>
	/// Unity Late Update
	/// </summary>
	void LateUpdate()
	{
		// Retries every frame until the panel and reference exist and any upstream dependency is
		// set.
		if(!m_set)
		{
			UpdateDepth();
		}
	}
	
	/// <summary>
	/// Sets the ref widget.
	/// </summary>
	/// <param name='widget'>
	/// Widget.
	/// </param>
	public void SetRefWidget(UIWidget widget)
	{
		m_refWidget = widget;
		if(m_refWidget != null)
		{
			m_refWidgetsDependency = m_refWidget.GetComponent<CWidgetDepthDependency>();
		}
		m_set = false;
	}
	
	/// <summary>
	/// Updates the depth.
	/// </summary>
	public void UpdateDepth()
	{
		m_set = false;
		
		if(m_myWidget.panel != null && m_refWidget != null)
		{
			if(m_refWidgetsDependency == null || m_refWidgetsDependency.Set)
			{
				if(m_myWidget.raycastDepth != m_refWidget.raycastDepth + m_depthIncrement)
				{
					// raycastDepth includes panel.depth * 1000, so the own panel's share is
					// subtracted to get a widget-local depth. For example, with a reference
					// raycastDepth of 2005, panel depth 2 and increment 1, depth becomes 6.
					m_myWidget.depth = m_refWidget.raycastDepth - (m_myWidget.panel.depth * 1000) + m_depthIncrement;	
				}

				m_set = true;				
			}
		}
	}
}
