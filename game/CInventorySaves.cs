using System.Collections;
using UnityEngine;

/// <summary>
/// Saves the player's components to the game server: upgrades begun and ended, and the currency
/// their generators hold. Each is a coroutine that posts to &lt;Name&gt;.php in its turn among the
/// player's requests and tells the callback, when there is one, whether the server took the save.
/// </summary>
public static class CInventorySaves
{
	public delegate void SaveCallback(bool saved);

	/// <summary>The component starts upgrading to its next level.</summary>
	public static IEnumerator ComponentUpgrade(CShipComponent component, SaveCallback callback)
	{
		WWWForm form = ComponentForm(component);
		form.AddField("upgradeItemID", component.Def.m_nextLevel.m_componentData.key);
		return Post("ComponentUpgrade", form, callback);
	}

	/// <summary>
	/// The component's upgrade ends: while it is still upgrading it is finished at the next level,
	/// else (cancelled) it stays the item it is.
	/// </summary>
	public static IEnumerator ComponentUpgradeFinish(CShipComponent component, SaveCallback callback)
	{
		WWWForm form = ComponentForm(component);
		form.AddField("finishedItemID", component.Upgrading ? component.Def.m_nextLevel.m_componentData.key : component.m_itemID);
		return Post("ComponentUpgradeFinish", form, callback);
	}

	/// <summary>The generator's stored currency and the time it last collected.</summary>
	public static IEnumerator CollectGenerator(CShipComponent component, SaveCallback callback)
	{
		WWWForm form = ComponentForm(component);
		form.AddField("amount1", component.Amount1Stored);
		form.AddField("amount2", component.Amount2Stored);
		form.AddField("lastCollected", component.m_timeLastCollected.ToString("o"));
		return Post("CollectGenerator", form, callback);
	}

	/// <summary>The generator no longer collects.</summary>
	public static IEnumerator ClearGenerator(CShipComponent component, SaveCallback callback)
	{
		return Post("ClearGenerator", ComponentForm(component), callback);
	}

	private static WWWForm ComponentForm(CShipComponent component)
	{
		WWWForm form = new WWWForm();
		form.AddField("id", component.m_id);
		form.AddField("itemID", component.m_itemID);
		return form;
	}

	private static IEnumerator Post(string name, WWWForm form, SaveCallback callback)
	{
		yield return CHonorGlobals.Singleton.WaitForRequestTurn();
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + name + ".php", form);
		yield return www;
		CHonorGlobals.Singleton.RequestAnswered();
		bool saved = IMGameFace.ServerReply(www) != null;
		if (!saved)
		{
			CIdolDebug.PrintError(name + " not saved: " + IMGameFace.s_lastServerFail);
		}
		if (callback != null)
		{
			callback(saved);
		}
	}
}
