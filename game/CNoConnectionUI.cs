/*
 * Modal offline notice: Retry calls the network manager's retry delegate when one is set, and
 * Close unregisters and destroys the window.
 */
using UnityEngine;

public class CNoConnectionUI : CModalWindow
{
	public void RetryClicked()
	{
		if (CHonorNetworkManager.Singleton.m_retryConnection != null)
		{
			CHonorNetworkManager.Singleton.m_retryConnection();	
		}
	}
	
	public override void Close()
	{
		base.Close();
		CWindowManager.Singleton.RemoveWindow(this);
		Destroy(gameObject);	
	}
}
