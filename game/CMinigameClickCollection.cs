/*
 * Forwards a button click on this object to the CMinigameRewardItemUI on the same object,
 * collecting the gem.
 */
using UnityEngine;
using HonorStatic;

public class CMinigameClickCollection : MonoBehaviour 
{
	public void Start()
	{
		transform.GetComponent<UIButtonMessage>().target = gameObject;	
	}
	
	public void CollectRewardClick()
	{
		transform.GetComponent<CMinigameRewardItemUI>().PlayerClickedGem();
	}
}
