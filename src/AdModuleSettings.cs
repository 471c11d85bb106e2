/*
 * Defines a Unity asset, created from the Create menu, that holds two serializable lists of ad
 * network entries: one for interstitial ads and one for rewarded ads.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "AdM", menuName = "AdModuleSettings", order = 1)]
public class AdModuleSettings : ScriptableObject
{
	[System.Serializable]
	public class OrderList
	{
		public enum AdNetworks { Fyber, Chartboost };
		public AdNetworks adNetwork;

		public OrderList()
		{
			AndroidModel.AdInjectLog("xxz   OrderList::.ctor");
		}
	}
	/// <summary>
	/// Each entry holds only an ad network value, so a list's element order is its only ranking.
	/// </summary>
	public List<OrderList> interstitialOrderList;
	public List<OrderList> rewardedOrderList;

	public AdModuleSettings()
	{
		AndroidModel.AdInjectLog("xxz   AdModuleSettings::.ctor");
	}
}
