using System.Collections;
using UnityEngine;

/// <summary>
/// The splash screens shown at start-up while the game loads behind them. They close after their
/// display time; a sector that loaded meanwhile (CHonorGlobals.m_initialSectorProjectObject) is
/// entered then.
/// </summary>
public class CSplashScreens : CWindow
{
	public float m_displayTime = 2f;

	public override void Open()
	{
		base.Open();
		// Opened again (a network retry), the display time starts over.
		StopCoroutine("CloseAfterDisplayTime");
		StartCoroutine("CloseAfterDisplayTime");
	}

	IEnumerator CloseAfterDisplayTime()
	{
		yield return new WaitForSeconds(m_displayTime);
		CWindowManager.Singleton.CloseWindow("SplashScreens");
		if (CHonorGlobals.Singleton.m_initialSectorProjectObject != null)
		{
			CHonorGlobals.Singleton.SectorLoaded(CHonorGlobals.Singleton.m_initialSectorProjectObject);
		}
	}
}
