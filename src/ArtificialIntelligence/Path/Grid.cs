/*
 * The path-finding grid over the level: a rectangle of gridWorldSize centred on this object, cut
 * into square nodes of twice nodeRadius. Awake marks each node unwalkable when a collider on the
 * unwalkable layers overlaps it, and gives the nodes that only breakable obstacles cover a
 * NodeTrigger, so that breaking the obstacle frees them (ObjectHealth).
 */
using System;
using System.Collections.Generic;
using Ragdoll.Obstacle;
using UnityEngine;

namespace ArtificialIntelligence.Path
{
	internal class Grid : MonoBehaviour
	{
		/// <summary>
		/// The level's walls and obstacles; BotSight tests lines of sight against the same layers.
		/// </summary>
		[SerializeField] internal LayerMask unwalkableMask;
		[SerializeField] private Vector2 gridWorldSize;
		[SerializeField] private float nodeRadius = 0.5f;

		private Node[,] grid;
		private float nodeDiameter;
		private int gridSizeX;
		private int gridSizeY;

		internal int MaxSize
		{
			get { return gridSizeX * gridSizeY; }
		}

		private void Awake()
		{
			CreateGrid();
		}

		private void CreateGrid()
		{
			nodeDiameter = nodeRadius * 2;
			gridSizeX = Mathf.RoundToInt(gridWorldSize.x / nodeDiameter);
			gridSizeY = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);
			grid = new Node[gridSizeX, gridSizeY];

			Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x / 2 - Vector3.up * gridWorldSize.y / 2;

			for (int x = 0; x < gridSizeX; x++)
			{
				for (int y = 0; y < gridSizeY; y++)
				{
					Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.up * (y * nodeDiameter + nodeRadius);
					Collider2D[] blocking = Physics2D.OverlapCircleAll(worldPoint, nodeRadius, unwalkableMask);

					grid[x, y] = new Node(blocking.Length == 0, worldPoint, x, y);

					// Only a breakable obstacle can free a node, and only if nothing else covers it.
					if (blocking.Length > 0 && Array.TrueForAll(blocking, a => a.GetComponentInParent<ObjectHealth>() != null))
						AddNodeTrigger(grid[x, y]);
				}
			}
		}

		/// <summary>
		/// A trigger of the node's size on layer NodeTrigger; the obstacle over it collects it on
		/// the first physics step.
		/// </summary>
		private void AddNodeTrigger(Node node)
		{
			GameObject triggerObject = new GameObject("NodeTrigger");
			triggerObject.layer = LayerMask.NameToLayer("NodeTrigger");
			triggerObject.transform.SetParent(transform);
			triggerObject.transform.position = node.worldPosition;

			CircleCollider2D col = triggerObject.AddComponent<CircleCollider2D>();
			col.radius = nodeRadius;
			col.isTrigger = true;

			triggerObject.AddComponent<NodeTrigger>().node = node;
		}

		/// <summary>
		/// The eight nodes around a node, fewer at the grid's edge.
		/// </summary>
		internal List<Node> GetNeighbours(Node node)
		{
			List<Node> neighbours = new List<Node>();

			for (int x = -1; x <= 1; x++)
			{
				for (int y = -1; y <= 1; y++)
				{
					if (x == 0 && y == 0)
						continue;

					int checkX = node.gridX + x;
					int checkY = node.gridY + y;

					if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
						neighbours.Add(grid[checkX, checkY]);
				}
			}

			return neighbours;
		}

		/// <summary>
		/// The node that holds a point; a point outside the grid gives the nearest edge node.
		/// </summary>
		internal Node NodeFromWorldPoint(Vector3 worldPosition)
		{
			float percentX = Mathf.Clamp01((worldPosition.x - transform.position.x) / gridWorldSize.x + 0.5f);
			float percentY = Mathf.Clamp01((worldPosition.y - transform.position.y) / gridWorldSize.y + 0.5f);

			int x = Mathf.Clamp(Mathf.FloorToInt(gridSizeX * percentX), 0, gridSizeX - 1);
			int y = Mathf.Clamp(Mathf.FloorToInt(gridSizeY * percentY), 0, gridSizeY - 1);

			return grid[x, y];
		}
	}
}
