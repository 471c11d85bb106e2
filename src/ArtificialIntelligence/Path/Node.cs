/*
 * One cell of the path-finding grid: where it lies in the world and in the grid, whether a bot can
 * pass through it, and the A* costs of the search that last reached it.
 */
using UnityEngine;

namespace ArtificialIntelligence.Path
{
	internal class Node : IHeapItem<Node>
	{
		/// <summary>
		/// False where a wall or obstacle covers the cell; ObjectHealth sets it back to true when
		/// the obstacle on it breaks.
		/// </summary>
		internal bool walkable;
		internal Vector3 worldPosition;
		internal int gridX;
		internal int gridY;

		/// <summary>
		/// Cost from the start, estimated cost to the target, and the node the search came from.
		/// </summary>
		internal int gCost;
		internal int hCost;
		internal Node parent;
		private int heapIndex;

		internal Node(bool _walkable, Vector3 _worldPosition, int _gridX, int _gridY)
		{
			walkable = _walkable;
			worldPosition = _worldPosition;
			gridX = _gridX;
			gridY = _gridY;
		}

		internal int fCost
		{
			get { return gCost + hCost; }
		}

		public int HeapIndex
		{
			get { return heapIndex; }
			set { heapIndex = value; }
		}

		/// <summary>
		/// The cheaper node ranks higher (lower f cost, then lower h cost), so it comes first out
		/// of the heap.
		/// </summary>
		public int CompareTo(Node nodeToCompare)
		{
			int compare = fCost.CompareTo(nodeToCompare.fCost);

			if (compare == 0)
				compare = hCost.CompareTo(nodeToCompare.hCost);

			return -compare;
		}
	}
}
