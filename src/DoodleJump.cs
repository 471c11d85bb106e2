/*
 * Acts as a trigger zone that hands a player or bot to that character's own DoodleJump coroutine,
 * passing this zone's box, destination point, force, direction and suck steps. Awake moves the
 * object onto the "Teleport" layer and falls back to its own BoxCollider2D when no box is
 * assigned. Colliders on the "enemyBody" layer are tried as a Bot first and then as a Player,
 * while "body" colliders are tried only as a Player. For "body" entries the InTeleport event fires
 * first. Every method also logs a marker through AndroidModel.AdInjectLog.
 */
using System;
using UnityEngine;
using Person;
#pragma warning disable 618
public class DoodleJump : MonoBehaviour
{
	private enum JumpDirection
	{
		Left = 0,
		Right = 1
	}

	[SerializeField]
	private JumpDirection enteringDirectionType;

	[SerializeField]
	private BoxCollider2D teleportBox;

	[SerializeField]
	private Transform destinationPoint;

	[SerializeField]
	private float suckSteps = 30f;

	[SerializeField]
	private float forceAmount = 10000f;

	/// <summary>
	/// The constructor seeds this with a handler that only logs. That keeps the invocation in
	/// OnTriggerEnter2D from hitting null even when nothing has subscribed.
	/// </summary>
	private Action inTeleport;

	public event Action InTeleport
	{
		add
		{
			AndroidModel.AdInjectLog("xxz   DoodleJump::add_InTeleport");
			inTeleport += value;
		}
		remove
		{
			AndroidModel.AdInjectLog("xxz   DoodleJump::remove_InTeleport");
			inTeleport -= value;
		}
	}

	public DoodleJump()
	{
		AndroidModel.AdInjectLog("xxz   DoodleJump::.ctor");
		inTeleport = () =>
		{
			AndroidModel.AdInjectLog("xxz   '<>c'::'<.ctor>b__14_0'");
		};
	}

	private void Awake()
	{
		AndroidModel.AdInjectLog("xxz   DoodleJump::Awake");
        // NameToLayer is looked up on each call. The layer is only written when it differs from
        // the current one.
        if (gameObject.layer != LayerMask.NameToLayer("Teleport"))
		{
			gameObject.layer = LayerMask.NameToLayer("Teleport");
		}
		if (teleportBox == null)
		{
			teleportBox = GetComponent<BoxCollider2D>();
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		AndroidModel.AdInjectLog("xxz   DoodleJump::OnTriggerEnter2D");
		if (collision.gameObject.layer == LayerMask.NameToLayer("enemyBody"))
		{
			EnterEnemyInTeleport(collision);
		}
		else if (collision.gameObject.layer == LayerMask.NameToLayer("body"))
		{
			// Fires before any Player lookup or guard, so subscribers run even when no Player is
			// found or the player is already teleporting or dead.
			inTeleport();
			EnterPlayerInTeleport(collision);
		}
	}

	private void EnterPlayerInTeleport(Collider2D collision)
	{
		AndroidModel.AdInjectLog("xxz   DoodleJump::EnterPlayerInTeleport");
		Player player = collision.gameObject.GetComponent<Player>();
		// The collider may sit on a child object, so the lookup also checks one parent level. It
		// goes no higher.
		if (player == null && collision.gameObject.transform.parent != null)
		{
			player = collision.gameObject.transform.parent.GetComponent<Player>();
		}
		if (player != null)
		{
			// Skipping characters that are mid-teleport keeps a second coroutine from starting
			// while the first still runs.
			if (player.isTeleporting || !player.alive)
			{
				return;
			}
			// The coroutine is started on the player, so it belongs to the player's component
			// rather than to this zone.
			player.StartCoroutine(player.DoodleJump(teleportBox, destinationPoint, forceAmount, VectorDirection(), suckSteps));
		}
	}

	private void EnterEnemyInTeleport(Collider2D collision)
	{
		AndroidModel.AdInjectLog("xxz   DoodleJump::EnterEnemyInTeleport");
		ArtificialIntelligence.Bot bot = collision.gameObject.GetComponent<ArtificialIntelligence.Bot>();
		if (bot == null && collision.gameObject.transform.parent != null)
		{
			bot = collision.gameObject.transform.parent.GetComponent<ArtificialIntelligence.Bot>();
		}
		if (bot != null)
		{
			if (bot.isTeleporting || !bot.alive)
			{
				return;
			}
			bot.StartCoroutine(bot.DoodleJump(teleportBox, destinationPoint, forceAmount, VectorDirection(), suckSteps));
		}
		// An "enemyBody" collider with no Bot is handled as a player. A Bot that was found but is
		// busy or dead returns earlier and never reaches this point.
		if (bot == null)
		{
			Player player = collision.gameObject.GetComponent<Player>();
			if (player == null && collision.gameObject.transform.parent != null)
			{
				player = collision.gameObject.transform.parent.GetComponent<Player>();
			}
			if (player != null)
			{
				if (player.isTeleporting || !player.alive)
				{
					return;
				}
				player.StartCoroutine(player.DoodleJump(teleportBox, destinationPoint, forceAmount, VectorDirection(), suckSteps));
			}
		}
	}

	private Vector2 VectorDirection()
	{
		AndroidModel.AdInjectLog("xxz   DoodleJump::VectorDirection");
		// Left gives Vector2.left and any other value gives Vector2.right.
		if (enteringDirectionType == JumpDirection.Left)
		{
			return Vector2.left;
		}
		return Vector2.right;
	}
}
