/*
 * What the bots know lies in the level: the guns, shields, boosts and first-aid kits that have
 * landed and not been taken. It learns them from EventManager's events (an item that touches the
 * ground is added, one that is raised is removed) and forgets items that have gone inactive or
 * are held. Its presence also marks a bot level (GunSpawner).
 */
using System.Collections.Generic;
using ArtificialIntelligence.Events;
using Ragdoll.Boosts;
using Ragdoll.Targets;
using UnityEngine;

namespace ArtificialIntelligence.BotDatabase
{
	internal class Database : MonoBehaviour
	{
		private List<GunController> guns = new List<GunController>();
		private List<Shield> shields = new List<Shield>();
		private List<Boost> boosts = new List<Boost>();
		private List<FirstAid> firstAidKits = new List<FirstAid>();

		private void OnEnable()
		{
			EventManager.onSpawnGunEvent += AddGun;
			EventManager.onRaisedGunEvent += RemoveGun;
			EventManager.onSpawnShieldEvent += AddShield;
			EventManager.onRaisedShieldEvent += RemoveShield;
			EventManager.onSpawnBoostEvent += AddBoost;
			EventManager.onRaisedBoostEvent += RemoveBoost;
			EventManager.onSpawnFirstAidEvent += AddFirstAid;
			EventManager.onRaisedFirstAidEvent += RemoveFirstAid;
		}

		private void OnDisable()
		{
			EventManager.onSpawnGunEvent -= AddGun;
			EventManager.onRaisedGunEvent -= RemoveGun;
			EventManager.onSpawnShieldEvent -= AddShield;
			EventManager.onRaisedShieldEvent -= RemoveShield;
			EventManager.onSpawnBoostEvent -= AddBoost;
			EventManager.onRaisedBoostEvent -= RemoveBoost;
			EventManager.onSpawnFirstAidEvent -= AddFirstAid;
			EventManager.onRaisedFirstAidEvent -= RemoveFirstAid;
		}

		#region Events
		// An item reports every touch with the ground, so it is added only once.
		private void AddGun(GunController gun)
		{
			if (!guns.Contains(gun))
				guns.Add(gun);
		}

		private void RemoveGun(GunController gun) => guns.Remove(gun);

		private void AddShield(Shield shield)
		{
			if (!shields.Contains(shield))
				shields.Add(shield);
		}

		private void RemoveShield(Shield shield, Target target) => shields.Remove(shield);

		private void AddBoost(Boost boost)
		{
			if (!boosts.Contains(boost))
				boosts.Add(boost);
		}

		private void RemoveBoost(Boost boost, Target target) => boosts.Remove(boost);

		private void AddFirstAid(FirstAid firstAid)
		{
			// A kit marked dontTakeByBot heals only the player, so the bots leave it alone.
			if (!firstAid.dontTakeByBot && !firstAidKits.Contains(firstAid))
				firstAidKits.Add(firstAid);
		}

		private void RemoveFirstAid(FirstAid firstAid, Target target) => firstAidKits.Remove(firstAid);
		#endregion

		#region Queries
		internal bool IsGunExistInDB() => AvailableGuns().Count > 0;

		internal bool IsShieldExistInDB() => Available(shields).Count > 0;

		internal bool IsBoostExistInDB() => Available(boosts).Count > 0;

		internal bool IsFirstAidExistInDB() => Available(firstAidKits).Count > 0;

		internal GunController GetClosestGun(Transform from) => Closest(AvailableGuns(), from);

		internal Shield GetClosestShield(Transform from) => Closest(Available(shields), from);

		internal Boost GetClosestBoost(Transform from) => Closest(Available(boosts), from);

		internal FirstAid GetClosestFirstAid(Transform from) => Closest(Available(firstAidKits), from);

		internal bool IsBetterGunExistInDB(GunController current) => GetBetterGun(current) != null;

		/// <summary>
		/// The known gun that deals the most damage per second, if it deals more than the current
		/// one; null otherwise.
		/// </summary>
		internal GunController GetBetterGun(GunController current)
		{
			GunController best = null;
			float bestDamage = DamagePerSecond(current);

			foreach (GunController gun in AvailableGuns())
			{
				float damage = DamagePerSecond(gun);

				if (gun != current && damage > bestDamage)
				{
					best = gun;
					bestDamage = damage;
				}
			}

			return best;
		}

		/// <summary>
		/// Damage per second of shooting, from the gun's data: a one-shot gun fires burstAmount
		/// bullets every fireRate seconds; a gun with cooldown fires shotsToCooldown such volleys
		/// fireRate apart and then rests cooldownTime. For example bullets of 10, burst 1, fire rate
		/// 0.5 give 20.
		/// </summary>
		private static float DamagePerSecond(GunController gun)
		{
			GunObject data = gun.asset;
			float volley = data.bullet.effectsList.damage * data.burstAmount;

			if (data.shootType == GunObject.type.hasCooldown)
				return volley * data.shotsToCooldown / Mathf.Max(data.fireRate * (data.shotsToCooldown - 1) + data.cooldownTime, data.fireRate);

			return volley / data.fireRate;
		}

		/// <summary>
		/// Drops the items that went inactive without an event (faded, fallen, pooled away) and,
		/// for guns, those held by someone.
		/// </summary>
		private List<GunController> AvailableGuns()
		{
			guns.RemoveAll(a => a == null || !a.gameObject.activeInHierarchy || a.gp != null);
			return guns;
		}

		private List<T> Available<T>(List<T> items) where T : Component
		{
			items.RemoveAll(a => a == null || !a.gameObject.activeInHierarchy);
			return items;
		}

		private static T Closest<T>(List<T> items, Transform from) where T : Component
		{
			T closest = null;
			float closestDistance = float.MaxValue;

			foreach (T item in items)
			{
				float distance = Vector3.Distance(item.transform.position, from.position);

				if (distance < closestDistance)
				{
					closest = item;
					closestDistance = distance;
				}
			}

			return closest;
		}
		#endregion
	}
}
