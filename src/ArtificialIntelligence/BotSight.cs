/*
 * The bot's eyes: a target is on sight when no wall or obstacle of the level (the grid's
 * unwalkable layers) lies on the straight line between the bot and the target.
 */
using UnityEngine;

namespace ArtificialIntelligence
{
	internal class BotSight : MonoBehaviour
	{
		private Path.Grid grid;

		private void Awake()
		{
			grid = FindObjectOfType<Path.Grid>();
		}

		internal bool IsOnSight(Transform target)
		{
			return !Physics2D.Linecast(transform.position, target.position, grid.unwalkableMask);
		}
	}
}
