/*
 * Pooled gem reward for the system-grid minigame. Show plays the gem animation with AnimCompleted
 * as its end callback. AnimCompleted adds the reward to currency slot 2, saves, logs analytics,
 * spawns rising "+amount" text and starts the collection animation. That animation's end calls
 * CollectReward, which hides the object and returns it to the controller. A click reaches
 * AnimCompleted early through PlayerClickedGem, where m_gemClicked stops a second click.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMinigameRewardItemUI : GameObjectPoolObject
{
	public IMAnimatedSprite m_sprite;
	
	private CSystemGridUI m_controller;
	private int m_rewardAmount = 0;
	private bool m_gemClicked = false;
	
	public void Show(int rewardAmt, CSystemGridUI controller)
	{
		m_rewardAmount = rewardAmt;
		m_controller = controller;
		
		gameObject.SetActive(true);
		m_sprite.PlayAnim(CHonorGlobals.Singleton.CurrentTileSet.m_gemAnimData, 1.0f);
		m_sprite.Depth = CHonorUtils.MINIGAME_REWARD_DEPTH;
		m_sprite.AnimationCompleteCB = new IMAnimatedSprite.AnimationPlayEvent(AnimCompleted);
		// Reset on every Show so an object taken again from the pool accepts a new click.
		m_gemClicked = false;
	}
	
	public void PlayerClickedGem()
	{
		if (!m_gemClicked)
		{
			m_gemClicked = true;
			
			CRoomPanelTutorial controller = ((CComponentPanelUI)CWindowManager.Singleton.GetWindow("RoomPanel")).GetComponent<CRoomPanelTutorial>();
			CHintManager.Singleton.ShowHintEvent(CHintManager.eHintFlags.kGemCollect, controller.m_hintLocatorRoomLevel, -Vector3.up * 345, null, null);
			AnimCompleted();	
		}
	}
	
	private void AnimCompleted()
	{
		// The reward is granted only while the RoomPanel window is open as a CComponentPanelUI;
		// otherwise only an error is printed.
		if (CWindowManager.Singleton.GetWindow("RoomPanel") as CComponentPanelUI != null)
		{
			// Set here as well, so a click after the gem animation has ended on its own cannot
			// grant the reward again.
			m_gemClicked = true;
			List<string> strList = new List<string>();
			strList.Add("+" + string.Format("{0:n0}", m_rewardAmount));
			
			CRisingFadingTextManager.Singleton.SpawnText(strList, new Vector2(this.transform.position.x, this.transform.position.y + 0.2f),
				((CComponentPanelUI)CWindowManager.Singleton.GetWindow("RoomPanel")).m_grid.transform.parent, 2.5f, new Vector2(0, 0.05f), Color.yellow,
				null, null, CHonorUtils.MINIGAME_REWARDTEXT_DEPTH);
			
			CHonorGlobals.Singleton.PlayerData.AddCurrency(m_rewardAmount, 2);
			CHonorGlobals.Singleton.PlayerData.SaveCurrency();
			CAnalyticsManager.GetEvent("PrestigeCollected").SetProperty("From", "Minigame").SetProperty("Collected", m_rewardAmount).BeginAndEnd();
			transform.localScale = Vector3.one * 2;
			m_sprite.PlayAnim(CHonorGlobals.Singleton.CurrentTileSet.m_gemCollectionAnimData, 1.0f);
			// Replacing the callback means the end of the collection animation releases the object
			// and does not rerun this method.
			m_sprite.AnimationCompleteCB = new IMAnimatedSprite.AnimationPlayEvent(CollectReward);	
			
			CHonorGlobals.Singleton.PlaySound(HonorAudio.PRESTIGE_COLLECTED);
		}
		else
		{
			CIdolDebug.PrintError("Attempting to complete prestige animation when not in a system room.");	
		}
	}
	
	public void CollectReward()
	{
		transform.localScale = Vector3.one;
		gameObject.SetActive(false);
		m_controller.ReleaseMinigameReward(this);
	}
}
