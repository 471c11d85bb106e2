/*
 * The bot's knowledge of its fight: the level's database, the opponent it shoots at (the player's
 * Target, as GunPosition aims bots at the local player), and the closest known pickups. It also
 * tells the commander when someone takes the item the bot is heading for, so the bot chooses
 * again.
 */
using ArtificialIntelligence.Events;
using Ragdoll.Boosts;
using Ragdoll.Targets;
using UnityEngine;

namespace ArtificialIntelligence
{
	internal class BotTargeting : MonoBehaviour
	{
		/// <summary>
		/// The level's database; found in Awake, as a bot is spawned into a level that has one.
		/// </summary>
		internal BotDatabase.Database db;
		private Bot bot;
		private Target target;
		/// <summary>
		/// Set once every fighter is in place (HealthDamageManager's allTargets message).
		/// </summary>
		private bool isStart;

		private void Awake()
		{
			bot = GetComponent<Bot>();
			db = FindObjectOfType<BotDatabase.Database>();
		}

		private void OnEnable()
		{
			Messenger.AddListener(GameEvent.allTargets, OnAllTargets);
			EventManager.onTargetGetGunEvent += OnTargetGetGun;
			EventManager.onRaisedBoostEvent += OnRaisedBoost;
			EventManager.onRaisedShieldEvent += OnRaisedShield;
			EventManager.onRaisedFirstAidEvent += OnRaisedFirstAid;
		}

		private void OnDisable()
		{
			Messenger.RemoveListener(GameEvent.allTargets, OnAllTargets);
			EventManager.onTargetGetGunEvent -= OnTargetGetGun;
			EventManager.onRaisedBoostEvent -= OnRaisedBoost;
			EventManager.onRaisedShieldEvent -= OnRaisedShield;
			EventManager.onRaisedFirstAidEvent -= OnRaisedFirstAid;
		}

		private void OnAllTargets()
		{
			FindTarget();
			isStart = true;
		}

		internal bool IsStart() => isStart;

		/// <summary>
		/// Looked up on first use when the match started before allTargets was heard.
		/// </summary>
		internal Target GetTargetForShoot()
		{
			if (target == null)
				FindTarget();

			return target;
		}

		private void FindTarget()
		{
			foreach (Target t in FindObjectsOfType<Target>())
			{
				if (t.type == TargetType.Player)
				{
					target = t;
					return;
				}
			}
		}

		internal Boost GetBoost() => db.GetClosestBoost(transform);

		internal Shield GetShield() => db.GetClosestShield(transform);

		internal FirstAid GetFirstAidKit() => db.GetClosestFirstAid(transform);

		#region Taken items
		// The commander keeps heading for its chosen item until told that it is gone.
		private void OnTargetGetGun(GunController gun, Target taker)
		{
			if (bot.commander != null && gun == bot.commander.hashedGun)
				bot.commander.WeaponGopStop(taker);
		}

		private void OnRaisedBoost(Boost boost, Target taker)
		{
			if (bot.commander != null && boost == bot.commander.hashedBoost)
				bot.commander.BoostGopStop();
		}

		private void OnRaisedShield(Shield shield, Target taker)
		{
			if (bot.commander != null && shield == bot.commander.hashedShield)
				bot.commander.ShieldGopStop();
		}

		private void OnRaisedFirstAid(FirstAid firstAid, Target taker)
		{
			if (bot.commander != null && firstAid == bot.commander.hashedFirstAidKit)
				bot.commander.FirstAidKitGopStop();
		}
		#endregion
	}
}
