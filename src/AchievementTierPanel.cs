/*
 * Groups the UI references for one achievement tier and switches it between two states: SetClaimGO
 * shows the single claim button and hides the claim-more group, and SetClaimMoreGO does the
 * reverse, so only one is visible at a time.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
[Serializable]
public struct AchievementTierPanel
{
	public Image tierIcon;
	public Text coinPrize;
	public Text soulsPrize;
	public Image progress;
	public Text totalPts;
	public Text pts;
	public Button claimButton;
	public Button claimMoreBut;
	public Image disabledBlock;
	
	
	internal void SetClaimGO()
	{
		
		claimMoreBut.transform.parent.gameObject.SetActive(false);
		claimButton.gameObject.SetActive(true);
		
	}
	
	internal void SetClaimMoreGO()
	{
		
		claimMoreBut.transform.parent.gameObject.SetActive(true);
		claimButton.gameObject.SetActive(false);
		
	}
}
