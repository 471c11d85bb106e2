/*
 * Chooses what a bot does next and sends it there by path-finding. It can fetch a gun, shield,
 * boost or first-aid kit, head toward its opponent while armed, or chase the opponent for melee.
 * Start waits for targeting or the match to begin, then starts one of two loops chosen by the
 * custom-setup flags. The default loop re-decides once a second through CommandHandler. The custom
 * loop re-checks every physics step and only deals with guns. A chosen pickup is kept in a hashed
 * field so later passes keep heading to it, until a GopStop method or a path-finding failure
 * clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ragdoll.Boosts;
using Ragdoll.Targets;
using ArtificialIntelligence.Data;

namespace ArtificialIntelligence.Commands
{
	/// <summary>
	/// Expects Bot on the same GameObject, so transform and bot.transform are the same object.
	/// </summary>
	internal class MainCommander : MonoBehaviour
	{
		/// <summary>
		/// Overwritten by every decision; the custom loop also reads it to decide whether to run
		/// CustomWeaponSearch.
		/// </summary>
		[SerializeField] internal Command commandType;
		[SerializeField] private Bot bot;
		/// <summary>
		/// Inclusive radius in world units used by BotClosestToPlayer; with the default 5, an
		/// opponent 4 units away counts as close.
		/// </summary>
		[SerializeField] private float distance = 5;
		/// <summary>
		/// Copied from bot.targeting in Start, so no decision method may run before Start's first
		/// wait ends.
		/// </summary>
		private ArtificialIntelligence.BotDatabase.Database db;
		/// <summary>
		/// Replaced each time the bot starts a chase; targetForMovement is then set to its
		/// transform.
		/// </summary>
		internal Target targetForCombat;
		internal Transform targetForMovement;

		//custom commands
		[SerializeField] internal bool useCustomSetup;
		[SerializeField] internal bool useCustomSecondSetup;
		/// <summary>
		/// Pickups already chosen as destinations; while set, later passes path to the same item
		/// instead of choosing again.
		/// </summary>
		internal GunController hashedGun;
		internal Boost hashedBoost;
		internal Shield hashedShield;
		internal FirstAid hashedFirstAidKit;
		[SerializeField] internal BotAssetManager assetManager;
		/// <summary>
		/// Set the first pass the bot holds a gun and never reset; together with isBotLostGun it
		/// marks a gun lost after being found.
		/// </summary>
		private bool isFindGunOneTime;
		private bool isBotLostGun;
		private bool isWalkFromPlayerOneTime;
		/// <summary>
		/// Distance from the bot, along the line toward the target, of the point it walks to when
		/// holding an Acid weapon, and in CustomWalkFromPlayerOneTime.
		/// </summary>
		[SerializeField] float DistanceForAcidGun = 10;
		/// <summary>
		/// Same distance for every other weapon type.
		/// </summary>
		[SerializeField] float anyOtherGunDistance = 10;

		/// <summary>
		/// Unity calls this in the editor when the component loads or its values change, so the
		/// serialized bot reference always points at this GameObject's Bot.
		/// </summary>
		private void OnValidate()
		{
			bot = GetComponent<Bot>();
		}

		private void Awake()
		{
			// Must run first, because SaveGame and TwentyGamesPlayed both read assetManager.asset.
			assetManager.InitializeAsset();

			if (!useCustomSecondSetup && !useCustomSetup)
				assetManager.SaveGame();

			// The result is ignored; the call is made only to switch to normal settings once
			// enough games have been played.
			TwentyGamesPlayed();
		}

		private IEnumerator Start()
		{
			// Waits while both are false, so it continues as soon as either targeting has started
			// or the game is flagged as started.
			yield return new WaitWhile(() => !bot.targeting.IsStart() && !Ragdoll.Settings.StaticSettings.IsGameStarted);

			db = bot.targeting.db;

			targetForCombat = bot.targeting.GetTargetForShoot();
			targetForMovement = targetForCombat.transform;

			yield return new WaitForSeconds(1);

			if (!useCustomSetup && !useCustomSecondSetup)
				StartCoroutine(UpdateCommand());
			else
				StartCoroutine(UpdateCustomCommand());

			// Subscribed only after the waits; if the object is destroyed earlier, the removal in
			// OnDestroy finds no handler and does nothing.
			bot.onPathFindFailureEvent += FailureSetup;
		}

		private void OnDestroy()
		{
			bot.onPathFindFailureEvent -= FailureSetup;
		}

		/// <summary>
		/// Forgets every chosen pickup, so the next decision picks fresh items instead of retrying
		/// one the path-finder could not reach.
		/// </summary>
		private void FailureSetup()
		{
			hashedBoost = null;
			hashedFirstAidKit = null;
			hashedGun = null;
			hashedShield = null;
		}

		#region Update Commands
		private IEnumerator UpdateCustomCommand()
		{
			while (bot.alive)
			{
				// Until a gun is first held, the loop looks for guns; after that,
				// CustomTargetSearching runs only while the gun is still held and has never been
				// lost.
				if (!bot.IsBotHasGun() && !isFindGunOneTime)
				{
					// Blocks the loop, without checking bot.alive, until the database holds at
					// least one gun.
					yield return new WaitWhile(() => !db.IsGunExistInDB());

					// If the bot picked up a gun during the wait, it switches to chasing instead
					// of searching.
					if (bot.IsBotHasGun())
						commandType = Command.TargetSearch;

					if (commandType == Command.WeaponSearch)
						CustomWeaponSearch();
				}
				else if (bot.IsBotHasGun() && !isBotLostGun)
					CustomTargetSearching();

				// Fires on the first pass after a found gun is gone; isBotLostGun then permanently
				// stops CustomTargetSearching.
				if (!useCustomSecondSetup && isFindGunOneTime && !bot.IsBotHasGun())
				{
					isBotLostGun = true;

					if (!isWalkFromPlayerOneTime)
					{
						isWalkFromPlayerOneTime = true;
						CustomWalkFromPlayerOneTime();
					}
				}

				if (bot.IsBotHasGun() && !isFindGunOneTime)
					isFindGunOneTime = true;

				yield return new WaitForFixedUpdate();
			}
		}

		private IEnumerator UpdateCommand()
		{
			while (bot.alive)
			{
				CommandHandler();
				yield return new WaitForSeconds(1);
			}
		}

		private IEnumerator CommandsHandler()
		{
			while (bot.alive)
			{
				if (IsWeaponExistAndNotHashed())
					FindGun();
				else if (IsWeaponHashedAndAvailable())
					FindHashedGun();
				else if (IsBetterGunExistAndAvailable())
					FindBetterGun();
				else if (IsBoostExisAndNotHashed())
					FindBoost();
				else if (IsBoostHashedAndAvailable())
					FindHashedBoost();
				else if (IsFirstAidKitExistAndNotHeashed())
					FindFistAidKit();
				else if (IsFirstAidKitExistAndAvailable())
					FindFirstKitHashed();
				else if (bot.IsBotHasGun())
					TargetSearchingForGun();
				else
					TargetSearchingMelee();

				yield return new WaitForSeconds(0.1f);
			}
		}

		/// <summary>
		/// Priority order is gun (when unarmed), shield, boost, first aid, then target. Each pickup
		/// behaviour falls back to WeaponSearchBehaviour when its item is unreachable or disabled
		/// in the asset. For example, an armed bot with a shield on the map but checkForShields off
		/// ends in WeaponSearchBehaviour.
		/// </summary>
		internal void CommandHandler()
		{
			if (bot.alive)
			{
				if (!bot.IsBotHasGun() && db.IsGunExistInDB())
					WeaponSearchBehaviour();
				else if (db.IsShieldExistInDB())
					ShieldSearchBehaviour();
				else if (db.IsBoostExistInDB())
					BoostSearchBehaviour();
				else if (db.IsFirstAidExistInDB())
					FirstAidKitSearchBehaviour();
				else if (bot.IsBotHasGun())
					TargetSearchingForGun();
				else
					TargetSearchingMelee();

				// Shoots when armed with the target on sight, else punches when it is within reach,
				// else lowers the arms.
				new FireCommand(bot, targetForCombat, AimAtTarget, () => new MeleeCommand(bot, targetForCombat, AimAtTarget, bot.StopAim));
			}
		}

		/// <summary>
		/// While aimed, a held gun fires (GunController) and bare hands punch (MeleeCon, Knuckle).
		/// </summary>
		private void AimAtTarget(Target target, GunPosition gunPosition) => bot.AimAt(target.transform.position);

		/// <summary>
		/// Returns true once gameWithBotPlayed reaches 20, and applies SetNormalSettings on every
		/// such call, not only the first.
		/// </summary>
		internal bool TwentyGamesPlayed()
		{
			var res = (assetManager.asset.gameWithBotPlayed >= 20);

			if (res)
				assetManager.SetNormalSettings();

			return res;
		}

		private bool IsWeaponExistAndNotHashed()
		{
			if (!bot.IsBotHasGun() && db.IsGunExistInDB() && hashedGun == null
				&& bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
				return true;

			return false;
		}

		private bool IsWeaponHashedAndAvailable()
		{
			if (!bot.IsBotHasGun() && db.IsGunExistInDB() && hashedGun != null
				&& bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
				return true;

			return false;
		}

		private bool IsBetterGunExistAndAvailable()
		{
			if (bot.IsBotHasGun() && db.IsBetterGunExistInDB(bot.botGun) && bot.grid.NodeFromWorldPoint(db.GetBetterGun(bot.botGun).transform.position).walkable)
				return true;

			return false;
		}

		private bool IsBoostExisAndNotHashed()
		{
			if (db.IsBoostExistInDB() && hashedBoost == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetBoost().transform.position).walkable)
				return true;

			return false;
		}

		private bool IsBoostHashedAndAvailable()
		{
			if (db.IsBoostExistInDB() && hashedBoost != null && bot.grid.NodeFromWorldPoint(hashedBoost.transform.position).walkable)
				return true;

			return false;
		}

		private bool IsShieldExistAndNotHashed()
		{
			if (db.IsShieldExistInDB() && hashedShield == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetShield().transform.position).walkable)
				return true;

			return false;
		}

		private bool IsShieldExistAndAvailable()
		{
			if (db.IsShieldExistInDB() && hashedShield != null && bot.grid.NodeFromWorldPoint(bot.targeting.GetShield().transform.position).walkable)
				return true;

			return false;
		}

		private bool IsFirstAidKitExistAndNotHeashed()
		{
			if (db.IsFirstAidExistInDB() && hashedFirstAidKit == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetFirstAidKit().transform.position).walkable)
				return true;

			return false;
		}

		private bool IsFirstAidKitExistAndAvailable()
		{
			if (db.IsFirstAidExistInDB() && hashedFirstAidKit != null && bot.grid.NodeFromWorldPoint(bot.targeting.GetFirstAidKit().transform.position).walkable)
				return true;

			return false;
		}

		private bool BotClosestToPlayer(Vector3 targetPosition)
		{
			if (Vector3.Distance(targetPosition, bot.transform.position) <= distance)
				return true;

			return false;
		}

		private void FindGun()
		{
			commandType = Command.WeaponSearch;
			hashedGun = db.GetClosestGun(bot.transform);
			bot.FindPathToPoint(hashedGun.transform.position);
		}

		private void FindHashedGun()
		{
			commandType = Command.WeaponSearch;
			bot.FindPathToPoint(hashedGun.transform.position);
		}

		private void FindBetterGun()
		{
			commandType = Command.WeaponSearch;
			hashedGun = db.GetBetterGun(bot.botGun);
			bot.FindPathToPoint(hashedGun.transform.position);
		}

		private void FindBoost()
		{
			commandType = Command.BoostSearch;
			hashedBoost = bot.targeting.GetBoost();
			bot.FindPathToPoint(hashedBoost.transform.position);
		}

		private void FindHashedBoost()
		{
			commandType = Command.BoostSearch;
			bot.FindPathToPoint(hashedBoost.transform.position);
		}

		private void FindShield()
		{
			commandType = Command.ShieldSearch;
			hashedShield = bot.targeting.GetShield();
			bot.FindPathToPoint(hashedShield.transform.position);
		}

		private void FindHashedShield()
		{
			commandType = Command.ShieldSearch;
			bot.FindPathToPoint(hashedShield.transform.position);
		}

		private void FindFistAidKit()
		{
			commandType = Command.FirstAidKitSearch;
			hashedFirstAidKit = bot.targeting.GetFirstAidKit();
			bot.FindPathToPoint(hashedFirstAidKit.transform.position);
		}

		private void FindFirstKitHashed()
		{
			commandType = Command.FirstAidKitSearch;
			bot.FindPathToPoint(hashedFirstAidKit.transform.position);
		}

		/// <summary>
		/// There are three cases: choose and remember the closest reachable gun; with none
		/// remembered and none reachable, chase the target; otherwise keep walking to the
		/// remembered gun.
		/// </summary>
		private void CustomWeaponSearch()
		{
			if (db.IsGunExistInDB() && hashedGun == null && bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
			{
				commandType = Command.WeaponSearch;
				hashedGun = db.GetClosestGun(bot.transform);
				bot.FindPathToPoint(hashedGun.transform.position);
			}
			else if (hashedGun == null)
			{
				commandType = Command.TargetSearch;
				CustomTargetSearching();
			}
			else
			{
				commandType = Command.WeaponSearch;
				bot.FindPathToPoint(hashedGun.transform.position);
			}
		}

		#region CommandHandler Behaviour

		private void WeaponSearchBehaviour()
		{
			// The closest gun is picked only if its grid node is walkable, then remembered so the
			// next passes take the second branch.
			if (db.IsGunExistInDB() && !bot.IsBotHasGun() && hashedGun == null
				&& bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
			{
				commandType = Command.WeaponSearch;
				hashedGun = db.GetClosestGun(bot.transform);
				bot.FindPathToPoint(hashedGun.transform.position);
			}
			else if (db.IsGunExistInDB() && !bot.IsBotHasGun() && hashedGun != null
				&& bot.grid.NodeFromWorldPoint(hashedGun.transform.position).walkable)
			{
				commandType = Command.WeaponSearch;
				bot.FindPathToPoint(hashedGun.transform.position);
			}
			else if (db.IsGunExistInDB() && bot.IsBotHasGun() && TwentyGamesPlayed())
				BetterWeaponSearch();
			else if (bot.IsBotHasGun())
				TargetSearchingForGun();
			else
				TargetSearchingMelee();
		}

		private void BetterWeaponSearch()
		{
			if (bot.IsBotHasGun())
			{
				// The better gun replaces hashedGun only when its node is walkable; otherwise the
				// bot moves toward its target.
				if (db.IsBetterGunExistInDB(bot.botGun) && bot.grid.NodeFromWorldPoint(db.GetBetterGun(bot.botGun).transform.position).walkable)
				{
					commandType = Command.WeaponSearch;
					hashedGun = db.GetBetterGun(bot.botGun);
					bot.FindPathToPoint(hashedGun.transform.position);
				}
				else
					TargetSearchingForGun();
			}
		}

		//Вызывается, когда бот подошел к игроку и игрок поднял оружие с которым шел бот

		internal void WeaponGopStop(Target target)
		{
			// Clearing the remembered gun lets the next decision choose another gun once the one
			// the bot was walking to has been taken.
			hashedGun = null;

			// The bot switches straight to a melee chase only when the armed opponent is within
			// distance and the bot itself is unarmed.
			if (BotClosestToPlayer(target.transform.position) && target.HasGun() && !bot.IsBotHasGun())
				TargetSearchingMelee();
		}

		private void TargetSearchingMelee()
		{
			commandType = Command.TargetSearch;
			targetForCombat = bot.targeting.GetTargetForShoot();
			targetForMovement = targetForCombat.transform;
			bot.FindPathToPoint(targetForCombat.transform.position);
		}

		private void TargetSearchingForGun()
		{
			// The destination lies on the line from the bot toward the target at a fixed range.
			// With a target 4 units away and a range of 10, the bot heads 6 units past it.
			var targePosition = bot.targeting.GetTargetForShoot().transform.position;

			Vector3 dirPosition = (targePosition - transform.position);
			// This local hides the distance field, which is not used here.
			float distance = dirPosition.magnitude;
			Vector3 direction = dirPosition / distance;

			if (bot.botGun.asset.weaponType == WeaponType.AcidGun)
				targePosition = bot.transform.position + direction.normalized * DistanceForAcidGun;
			else
				targePosition = bot.transform.position + direction.normalized * anyOtherGunDistance;

			bot.FindPathToPoint(targePosition);
		}

		private void CustomTargetSearching()
		{
			commandType = Command.TargetSearch;
			targetForCombat = bot.targeting.GetTargetForShoot();
			targetForMovement = targetForCombat.transform;
			bot.FindPathToPoint(targetForCombat.transform.position);
		}

		private void CustomWalkFromPlayerOneTime()
		{
			var targePosition = bot.targeting.GetTargetForShoot().transform.position;

			Vector3 dirPosition = (targePosition - transform.position);
			float distance = dirPosition.magnitude;
			Vector3 direction = dirPosition / distance;

			// Uses DistanceForAcidGun whatever weapon is held, so the destination is 10 units from
			// the bot toward the target by default.
			targePosition = bot.transform.position + direction.normalized * DistanceForAcidGun;
			bot.FindPathToPoint(targePosition);
		}

		private void BoostSearchBehaviour()
		{
			// Both branches also require assetManager.asset.checkForBoost, so with it off the bot
			// always falls back to weapon search.
			if (db.IsBoostExistInDB() && hashedBoost == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetBoost().transform.position).walkable
				&& assetManager.asset.checkForBoost)
			{
				commandType = Command.BoostSearch;
				hashedBoost = bot.targeting.GetBoost();
				bot.FindPathToPoint(hashedBoost.transform.position);
			}
			else if (db.IsBoostExistInDB() && hashedBoost != null && bot.grid.NodeFromWorldPoint(hashedBoost.transform.position).walkable
				&& assetManager.asset.checkForBoost)
			{
				commandType = Command.BoostSearch;
				bot.FindPathToPoint(hashedBoost.transform.position);
			}
			else
				WeaponSearchBehaviour();
		}

		/// <summary>
		/// Clearing the remembered boost makes the next pass choose a boost anew; ShieldGopStop and
		/// FirstAidKitGopStop do the same for their items.
		/// </summary>
		internal void BoostGopStop() => hashedBoost = null;

		private void ShieldSearchBehaviour()
		{
			// Like the boost case, but gated by checkForShields.
			if (db.IsShieldExistInDB() && hashedShield == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetShield().transform.position).walkable
				&& assetManager.asset.checkForShields)
			{
				commandType = Command.ShieldSearch;
				hashedShield = bot.targeting.GetShield();
				bot.FindPathToPoint(hashedShield.transform.position);
			}
			else if (db.IsShieldExistInDB() && hashedShield != null && bot.grid.NodeFromWorldPoint(hashedShield.transform.position).walkable
				&& assetManager.asset.checkForShields)
			{
				commandType = Command.ShieldSearch;
				bot.FindPathToPoint(hashedShield.transform.position);
			}
			else
				WeaponSearchBehaviour();
		}

		internal void ShieldGopStop() => hashedShield = null;

		private void FirstAidKitSearchBehaviour()
		{
			// Like the boost case, but gated by checkForFirstAidKit.
			if (db.IsFirstAidExistInDB() && hashedFirstAidKit == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetFirstAidKit().transform.position).walkable
				&& assetManager.asset.checkForFirstAidKit)
			{
				commandType = Command.FirstAidKitSearch;
				hashedFirstAidKit = bot.targeting.GetFirstAidKit();
				bot.FindPathToPoint(hashedFirstAidKit.transform.position);
			}
			else if (db.IsFirstAidExistInDB() && hashedFirstAidKit != null && bot.grid.NodeFromWorldPoint(hashedFirstAidKit.transform.position).walkable && assetManager.asset.checkForFirstAidKit)
			{
				commandType = Command.FirstAidKitSearch;
				bot.FindPathToPoint(hashedFirstAidKit.transform.position);
			}
			else
				WeaponSearchBehaviour();
		}

		internal void FirstAidKitGopStop() => hashedFirstAidKit = null;

		#endregion	
		#endregion

	}
}
