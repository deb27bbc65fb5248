using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What one load brought in: the assets read from Resources and, where something instantiated
/// it, the scene object. Unload releases the assets and leaves the scene object alone.
/// </summary>
public class CLoadedAsset
{
	public GameObject InstantiatedGO;
	public List<Object> m_assets = new List<Object>();

	public void Unload()
	{
		foreach (Object asset in m_assets)
			Resources.UnloadAsset(asset);
		m_assets.Clear();
	}
}
