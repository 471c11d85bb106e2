/*
 * Runs the shared obstacle destruction, then disables whichever of the two hinge joints are
 * assigned.
 */
using Ragdoll.Obstacle;
using UnityEngine;

internal class ChainHealth : ObjectHealth
{
	[Header("For Chain")]
	public HingeJoint2D upperJoint;

	public HingeJoint2D lowerJoint;

	public override void DeathCustom()
	{
		DeathObject();
		if (upperJoint != null)
		{
			upperJoint.enabled = false;
		}
		if (lowerJoint != null)
		{
			lowerJoint.enabled = false;
		}
	}
}
