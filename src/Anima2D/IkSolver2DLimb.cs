/*
 * Solves a two-bone 2D limb each update: the law of cosines on both bone lengths and the target
 * distance gives the bend angles, and the target direction in the parent's space aims the first
 * bone. Results are Z-only rotations; flip mirrors the bend.
 */
using UnityEngine;

namespace Anima2D
{
	[System.Serializable]
	public class IkSolver2DLimb : IkSolver2D
	{
		public bool flip;
		
		protected override void DoSolverUpdate()
		{
			// Needs a root bone and exactly two poses, else leaves them unchanged.
			if(!rootBone || solverPoses.Count != 2)
			{
				return;
			}
			
			SolverPose pose0 = solverPoses[0];
			SolverPose pose1 = solverPoses[1];
			
			Vector3 direction = targetPosition - rootBone.transform.position;
			
			direction.z = 0f;
			
			float distance = direction.magnitude;
			
			float angle0 = 0f;
			float angle1 = 0f;
			
			float distanceSqrt = direction.sqrMagnitude;
			float bone0LengthSqrt = pose0.bone.length * pose0.bone.length;
			float bone1LengthSqrt = pose1.bone.length * pose1.bone.length;
			
			float value1 = (distanceSqrt + bone0LengthSqrt - bone1LengthSqrt) / (2f * pose0.bone.length * distance);
			float value2 = (distanceSqrt - bone0LengthSqrt - bone1LengthSqrt) / (2f * pose0.bone.length * pose1.bone.length);
			
			// An out-of-reach target pushes a cosine past ±1, so both angles stay 0 and the limb
			// points straight. Bones 1 and 1 at distance 2 give both cosines 1, also straight.
			if(value1 >= -1f && value1 <= 1f && value2 >= -1f && value2 <= 1f)
			{
				angle0 = Mathf.Acos(value1) * Mathf.Rad2Deg;
				angle1 = Mathf.Acos(value2) * Mathf.Rad2Deg;
			}
			
			float sign = flip ? -1f : 1f;
			
			Vector3 poleDirection = Vector3.ProjectOnPlane(targetPosition - rootBone.transform.position, 
				                        rootBone.transform.forward);
			
			if(rootBone.transform.parent)
			{
				poleDirection = rootBone.transform.parent.InverseTransformDirection(poleDirection);
			}
			
			float angle = Mathf.Atan2(poleDirection.y, poleDirection.x) * Mathf.Rad2Deg;
			
			pose0.solverRotation = Quaternion.Euler(0f, 0f, angle - sign * angle0);
			pose1.solverRotation = Quaternion.Euler(0f, 0f, sign * angle1);
		}
	}
}
