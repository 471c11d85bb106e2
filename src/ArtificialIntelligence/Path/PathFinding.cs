/*
 * A* over the grid: from the node under the start to the node under the end, through walkable
 * nodes in eight directions (straight steps cost 10, diagonal 14). The path is the world positions
 * of its nodes, from the start node to the end node.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArtificialIntelligence.Path
{
	internal class PathFinding
	{
		private Grid grid;

		internal PathFinding(Grid _grid)
		{
			grid = _grid;
		}

		/// <summary>
		/// The start node is where the bot already stands, so only the end node must be walkable.
		/// Without a path the result is empty.
		/// </summary>
		internal Vector3[] FindPath(Vector3 startPos, Vector3 targetPos, out bool pathSuccess)
		{
			pathSuccess = false;

			Node startNode = grid.NodeFromWorldPoint(startPos);
			Node targetNode = grid.NodeFromWorldPoint(targetPos);

			if (!targetNode.walkable)
				return new Vector3[0];

			Heap<Node> openSet = new Heap<Node>(grid.MaxSize);
			HashSet<Node> closedSet = new HashSet<Node>();

			// Costs left on the nodes by an earlier search are overwritten as nodes are opened.
			startNode.gCost = 0;
			startNode.hCost = GetDistance(startNode, targetNode);
			startNode.parent = null;
			openSet.Add(startNode);

			while (openSet.Count > 0)
			{
				Node currentNode = openSet.RemoveFirst();
				closedSet.Add(currentNode);

				if (currentNode == targetNode)
				{
					pathSuccess = true;
					break;
				}

				foreach (Node neighbour in grid.GetNeighbours(currentNode))
				{
					if (!neighbour.walkable || closedSet.Contains(neighbour))
						continue;

					int newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbour);

					if (newMovementCostToNeighbour < neighbour.gCost || !openSet.Contains(neighbour))
					{
						neighbour.gCost = newMovementCostToNeighbour;
						neighbour.hCost = GetDistance(neighbour, targetNode);
						neighbour.parent = currentNode;

						if (!openSet.Contains(neighbour))
							openSet.Add(neighbour);
						else
							openSet.UpdateItem(neighbour);
					}
				}
			}

			if (!pathSuccess)
				return new Vector3[0];

			return RetracePath(startNode, targetNode);
		}

		private Vector3[] RetracePath(Node startNode, Node endNode)
		{
			List<Vector3> waypoints = new List<Vector3>();
			Node currentNode = endNode;

			while (currentNode != startNode)
			{
				waypoints.Add(currentNode.worldPosition);
				currentNode = currentNode.parent;
			}

			waypoints.Add(startNode.worldPosition);
			waypoints.Reverse();

			return waypoints.ToArray();
		}

		/// <summary>
		/// Diagonal steps first, then straight ones: 3 across and 1 up costs 14 + 2 * 10 = 34.
		/// </summary>
		private int GetDistance(Node nodeA, Node nodeB)
		{
			int distX = Mathf.Abs(nodeA.gridX - nodeB.gridX);
			int distY = Mathf.Abs(nodeA.gridY - nodeB.gridY);

			if (distX > distY)
				return 14 * distY + 10 * (distX - distY);

			return 14 * distX + 10 * (distY - distX);
		}
	}
}
