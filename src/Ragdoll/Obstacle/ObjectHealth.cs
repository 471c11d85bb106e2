/*
 * Gives breakable obstacles health that shows a crack sprite below a percentage of the starting
 * health and runs death once when health reaches zero. Awake stores the starting health, and
 * OnEnable restores it and the normal sprite whenever the object is reactivated. Death calls the
 * overridable DeathCustom, which by default plays a sound, places a pooled effect and deactivates
 * the object. In bot games, custom obstacles also make the recorded path nodes walkable.
 * Subclasses hook in through AwakeVirtual and DeathCustom.
 */
using System.Collections.Generic;
using ArtificialIntelligence.Path;
using Photon.Pun;
using Ragdoll.HealthSystem;
using Ragdoll.Settings;
using UnityEngine;

namespace Ragdoll.Obstacle
{
	[RequireComponent(typeof(SpriteRenderer))]
	[RequireComponent(typeof(Rigidbody2D))]
	internal class ObjectHealth : Health
	{
		private enum ObjectType
		{
			glass = 0,
			ice = 1,
			other = 2
		}

		[SerializeField]
		private ObjectType type;

		[SerializeField]
		private Sprite normalSprite;

		[SerializeField]
		private Sprite crackSprite;

		[SerializeField]
		private float percentToCrack = 70f;

		private SpriteRenderer rend;

		/// <summary>
		/// Captured in Awake. It is the value OnEnable restores and the base for the crack
		/// threshold.
		/// </summary>
		private float startingHealth;

		/// <summary>
		/// Entries are only added here, never removed, so every trigger touched before death gets
		/// its node freed.
		/// </summary>
		private List<NodeTrigger> triggers = new List<NodeTrigger>();

		[Space(5f)]
		[SerializeField]
		private bool isCustom;

		private void Awake()
		{
			// Subclass setup runs before the renderer and starting health are read.
			AwakeVirtual();
			photonView = PhotonView.Get(this);
			rend = GetComponent<SpriteRenderer>();
			startingHealth = GetHealth();
			// With no body rigidbodies assigned, the object's own Rigidbody2D is used.
			// RequireComponent guarantees that one exists.
			if (bodyRB.Length < 1)
			{
				bodyRB = new Rigidbody2D[1];
				bodyRB[0] = GetComponent<Rigidbody2D>();
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (StaticSettings.IsThisGameThisBot && isCustom && other.gameObject.layer == 17)
			{
				NodeTrigger trigger = other.gameObject.GetComponent<NodeTrigger>();
				// The Exists check stops the same trigger from being added twice on repeated
				// entries.
				if (trigger != null && !triggers.Exists((NodeTrigger a) => a == trigger))
				{
					triggers.Add(trigger);
				}
			}
		}

		public virtual void AwakeVirtual()
		{
		}

		private void OnEnable()
		{
			if (normalSprite != null)
			{
				rend.sprite = normalSprite;
			}
			SetHealth(startingHealth);
		}

		public override void TakeDamage(float damageTaken, Collision2D col, float deathForce)
		{
			base.TakeDamage(damageTaken, col, deathForce);
			// Example: with startingHealth 100 and percentToCrack 70, the crack sprite appears
			// once health is 70 or less. It is assigned only once.
			if (crackSprite != null && GetHealth() <= startingHealth * percentToCrack / 100f && rend.sprite != crackSprite)
			{
				rend.sprite = crackSprite;
			}
			// Checking alive makes death run only once, even if further hits land at zero health.
			if (GetHealth() <= 0f && alive)
			{
				Death();
				alive = false;
				// The destroyObstacle stat is only counted when the damage source is the local
				// player's Target component.
				if (DamageFrom() == Person.Player.LocalPlayerInstance.GetComponent<Targets.Target>())
				{
					SetObjectDestroyStatistic();
				}
			}
		}

		[PunRPC]
		public override void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid)
		{
			// The hit point, normal and body id are discarded, and a null collision is passed on.
			TakeDamage(damageTaken, null, deathForce);
		}

		private void SetObjectDestroyStatistic()
		{
			PlayFabStats.instance.IncrementLocalStat(StatName.destroyObstacle, 1, true);
		}

		private void Death()
		{
			DeathCustom();
			if (!StaticSettings.IsThisGameThisBot || !isCustom || triggers == null || triggers.Count <= 0)
			{
				return;
			}
			foreach (NodeTrigger trigger in triggers)
			{
				trigger.node.walkable = true;
			}
		}

		internal void DeathObject()
		{
			if (type != ObjectType.other)
			{
				AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.objectDestroy);
			}
			else
			{
				AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.otherObjectDestroy);
			}
			if (deathEffect != null)
			{
				// The pooled effect is fetched at the origin, then moved to this object's position
				// before activation.
				GameObject effect = ObjectPooler.instance.GetPooledObject(deathEffect.gameObject, Vector3.zero, default(Quaternion));
				effect.transform.position = transform.position;
				effect.SetActive(true);
			}
			// Deactivation comes last so that the sound and effect are triggered first.
			gameObject.SetActive(false);
		}

		public virtual void DeathCustom()
		{
			DeathObject();
		}
	}
}
