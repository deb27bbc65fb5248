using HonorStatic;
using UnityEngine;

/// <summary>
/// The cargo pod shown in the cargo pod popup: the pod of its rarity, named in the rarity's colour.
/// </summary>
public class CCargoPodUI : MonoBehaviour
{
	public eItemRarity m_rarity;
	public UILabel m_name;

	public void Setup()
	{
		CargoPodDef pod = CStaticDataCache.GetCargoPodDef(m_rarity);
		m_name.text = CHonorUIRoot.s_rarityColorCodes[(int)m_rarity] + pod.m_nodeName;
	}
}
