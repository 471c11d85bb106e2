/*
 * Holds a sphere radius for spring-bone collision and, while the object is selected in the editor,
 * draws that sphere as a green wire at its position.
 */
using UnityEngine;

namespace UnityChan
{
	//Scripts related to the physical part of SpringBone
	public class SpringCollider : MonoBehaviour
	{
		//Declare radius of Sphere to indicate collider
		public float radius = 0.5f;

		public SpringCollider()
		{
			AndroidModel.AdInjectLog("xxz   SpringCollider::.ctor");
		}

		//Display the Sphere in green
		void OnDrawGizmosSelected() {
			AndroidModel.AdInjectLog("xxz   SpringCollider::OnDrawGizmosSelected");
			Gizmos.color = Color.green;
			// The radius is drawn in world units without applying the transform's scale.
			Gizmos.DrawWireSphere(transform.position, radius);
		}
	}

}
