/*
 * Purchase handlers that each receive a Product and return at once unless its id matches the one
 * they expect. They then add the reward to the PlayerGlobalSettings singleton and save it. The two
 * restore handlers grant a bundle of coins, souls and heroes once, guarded by a purchased flag.
 * The soul handlers add the product's payout quantity every time they run, and some also set
 * NoAds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System;

public class IAPRestore : MonoBehaviour
{
	public StarterAsset starterReward;
	public MasterAsset masterReward;

	public void RestoreStarter(Product product)
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::RestoreStarter");
		if(!product.definition.id.Equals("com.talrinix.free.ragwars.starter"))
		{
			return;
		}

		// The purchased flag means a repeated restore of the same product grants nothing.
		if(PlayerGlobalSettings.Instance.IsStarterPurchased)
		{
			return;
		}

		PlayerGlobalSettings.Instance.Points += starterReward.Coins();
		PlayerGlobalSettings.Instance.Souls += starterReward.Souls();
		PlayerGlobalSettings.Instance.IsStarterPurchased = true;
		// Settings are saved before the hero is unlocked; the hero's data is stored separately
		// through LoadManager.
		PlayerGlobalSettings.Instance.SaveToDefaultPath();

		starterReward.Hero().isUnlocked = true;
		LoadManager.SaveCharacterData(starterReward.Hero());

	}

	public void RestoreMaster(Product product)
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::RestoreMaster");
		if(!product.definition.id.Equals("com.talrinix.free.ragwars.master"))
		{
			return;
		}

		if(PlayerGlobalSettings.Instance.IsMasterPurchased)
		{
			return;
		}

		PlayerGlobalSettings.Instance.Points += masterReward.Coins();
		PlayerGlobalSettings.Instance.Souls += masterReward.Souls();
		PlayerGlobalSettings.Instance.IsMasterPurchased = true;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();

		// Every hero in the master bundle is unlocked and saved one at a time.
		CharacterObject[] heros = masterReward.Heros().ToArray();

		foreach(CharacterObject c in heros)
		{
			c.isUnlocked = true;
			LoadManager.SaveCharacterData(c);
		}

	}

	public void BuySouls(Product product)
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::BuySouls");
		if(!product.definition.id.Equals("com.talrinix.free.ragwars.souls1") && !product.definition.id.Equals("com.talrinix.free.ragwars.souls2"))
		{
			return;
		}

		// The payout quantity is cast to int, so a payout of 100.9 adds 100 souls; with no
		// purchased flag, each call adds again.
		PlayerGlobalSettings.Instance.Souls += (int)product.definition.payout.quantity;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();

	}

	public void BuySoulsAndNoAds(Product product)
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::BuySoulsAndNoAds");
		if(!product.definition.id.Equals("com.talrinix.free.ragwars.souls3"))
		{
			return;
		}

		// Same as BuySouls, but NoAds is also set before the single save.
		PlayerGlobalSettings.Instance.Souls += (int)product.definition.payout.quantity;
		PlayerGlobalSettings.Instance.NoAds = true;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();

	}

	public void BuySoulsNoAdsPremiumWeek(Product product)
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::BuySoulsNoAdsPremiumWeek");
		if(!product.definition.id.Equals("com.talrinix.free.ragwars.souls4"))
		{
			return;
		}

		// Same grant as BuySoulsAndNoAds, only for a different product id.
		PlayerGlobalSettings.Instance.Souls += (int)product.definition.payout.quantity;
		PlayerGlobalSettings.Instance.NoAds = true;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();

	}

	public void BuySoulsNoAdsPremiumMonth(Product product)
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::BuySoulsNoAdsPremiumMonth");
		if(!product.definition.id.Equals("com.talrinix.free.ragwars.souls5"))
		{
			return;
		}

		PlayerGlobalSettings.Instance.Souls += (int)product.definition.payout.quantity;
		PlayerGlobalSettings.Instance.NoAds = true;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();

	}

	private void BuyPremium(bool month)
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::BuyPremium");
		if(!month)
		{
			PlayerGlobalSettings.Instance.PremiumTime = TimeManager.NtpTime().AddDays(7);
		}
		else
		{
			PlayerGlobalSettings.Instance.PremiumTime = TimeManager.NtpTime().AddDays(30);
		}

		PlayerGlobalSettings.Instance.Premium = true;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();

	}

	public IAPRestore()
	{
		AndroidModel.AdInjectLog("xxz   IAPRestore::.ctor");
	}

}
