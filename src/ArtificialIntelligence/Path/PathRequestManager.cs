/*
 * Takes the bots' path requests and answers them in its next Update, each through its own
 * callback, with A* over the level's grid (on this same object).
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArtificialIntelligence.Path
{
	[RequireComponent(typeof(Grid))]
	internal class PathRequestManager : MonoBehaviour
	{
		private static PathRequestManager instance;

		private Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();
		private PathFinding pathFinding;

		private void Awake()
		{
			instance = this;
			pathFinding = new PathFinding(GetComponent<Grid>());
		}

		internal static void RequestPath(PathRequest request)
		{
			instance.pathRequestQueue.Enqueue(request);
		}

		private void Update()
		{
			// Only the requests queued before this pass; one that a callback makes waits for the
			// next frame.
			int count = pathRequestQueue.Count;

			for (int i = 0; i < count; i++)
			{
				PathRequest request = pathRequestQueue.Dequeue();
				bool success;
				Vector3[] waypoints = pathFinding.FindPath(request.pathStart, request.pathEnd, out success);

				request.callback(waypoints, success);
			}
		}
	}
}
