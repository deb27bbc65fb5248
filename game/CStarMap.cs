using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sector's star map window: one place (CMissionUI) for each of the sector's entries, and the
/// mission menu that warps to the place chosen.
/// </summary>
public class CStarMap : CWindow
{
	/// <summary>Set when the sector changes, so the map is built again.</summary>
	public bool m_needsReset;

	public void MarkForReset()
	{
		m_needsReset = true;
	}

	public CMissionMenu m_menu;
	/// <summary>Where the places are laid out, and the place's prefab.</summary>
	public UIGrid m_missionGrid;
	public GameObject m_missionPrefab;
	/// <summary>The places shown on the map.</summary>
	public List<CMissionUI> MissionList { get; } = new List<CMissionUI>();

	/// <summary>The button that enters PvP, shown while a PvP event runs.</summary>
	public GameObject m_pvpButton;
	/// <summary>The button that opens the news page of the live event, shown while one runs and is not being played.</summary>
	public GameObject m_liveEventButton;

	/// <summary>
	/// Opens on the loaded sector's places, built again when the sector has changed, with the
	/// PvP button while a PvP event runs, the live-event button while a live event runs, and the change-sector button while the sector has a next one.
	/// </summary>
	public override void Open()
	{
		base.Open();
		m_pvpButton.SetActive(CStaticDataCache.Singleton.m_currentPvPEvent != null);
		m_liveEventButton.SetActive(CLiveEventManager.Singleton.LiveEventActive() && !CLiveEventManager.Singleton.m_playingLiveEvent
			&& !CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode);
		GetComponent<CStarMapTutorial>().m_changeSector.SetActive(!string.IsNullOrEmpty(CHonorGlobals.Singleton.m_sectorData.m_nextSector));
		if (m_needsReset || MissionList.Count == 0)
		{
			m_needsReset = false;
			foreach (CMissionUI mission in MissionList)
				Destroy(mission.gameObject);
			MissionList.Clear();
			m_menu.Show(null);
			foreach (HonorData.SectorEntry entry in CHonorGlobals.Singleton.m_sectorData.GetChildren(typeof(HonorData.SectorEntry)))
			{
				GameObject go = (GameObject)Instantiate(m_missionPrefab);
				go.transform.parent = m_missionGrid.transform;
				CMissionUI mission = go.GetComponent<CMissionUI>();
				mission.Setup(entry, m_menu);
				MissionList.Add(mission);
			}
			m_missionGrid.Reposition();
		}
	}

	/// <summary>The outpost button: the outpost opens.</summary>
	public void OutpostClicked()
	{
		CHonorUIRoot.Singleton.OpenOutpost();
	}

	public void PvPClicked()
	{
		CPvPManager.Singleton.EnterPvP();
	}

	public void LiveEventClicked()
	{
		CWindowManager.Singleton.OpenWindow("NewsPage");
	}

	public void ChangeSectorClicked()
	{
		CHonorGlobals.Singleton.GameFlow.ChangeSector(CHonorGlobals.Singleton.m_sectorData.m_nextSector);
	}
}
