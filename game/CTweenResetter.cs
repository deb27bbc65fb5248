/*
 * Restarts a tween from its beginning whenever this object is enabled, using one on the same
 * object if none is assigned.
 */
using UnityEngine;

public class CTweenResetter : MonoBehaviour {

	public UITweener m_tween;
	
	public void Awake()
	{
		if ( m_tween == null )
		{
			m_tween = GetComponent<UITweener>();
		}
		if( m_tween == null )
		{
			enabled = false;
		}
	}
	public void OnEnable()
	{
		m_tween.ResetToBeginning();
		m_tween.enabled = true;

	}
}
