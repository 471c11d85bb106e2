/*
 * Component that serializes a hidden list of Pose assets.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Anima2D
{
	public class PoseManager : MonoBehaviour
	{
		[SerializeField]
		[HideInInspector]
		private List<Pose> m_Poses;
	}
}
