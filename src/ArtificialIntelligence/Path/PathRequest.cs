/*
 * A bot's request for a path: from where, to where, and whom to tell (the waypoints and whether a
 * path was found).
 */
using System;
using UnityEngine;

namespace ArtificialIntelligence.Path
{
	internal struct PathRequest
	{
		internal Vector3 pathStart;
		internal Vector3 pathEnd;
		internal Action<Vector3[], bool> callback;

		internal PathRequest(Vector3 _start, Vector3 _end, Action<Vector3[], bool> _callback)
		{
			pathStart = _start;
			pathEnd = _end;
			callback = _callback;
		}
	}
}
