/*
 * Sits on a grid node that a breakable obstacle covers (layer NodeTrigger). The obstacle collects
 * the triggers it overlaps and makes their nodes walkable again when it breaks (ObjectHealth).
 */
using UnityEngine;

namespace ArtificialIntelligence.Path
{
	internal class NodeTrigger : MonoBehaviour
	{
		internal Node node;
	}
}
