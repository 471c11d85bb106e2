/*
 * Asset holding a serialized list of pose entries, each a transform path with its local position,
 * rotation and scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Anima2D
{
	public class Pose : ScriptableObject
	{
		[Serializable]
		public class PoseEntry
		{
			public string path;
			public Vector3 localPosition;
			public Quaternion localRotation;
			public Vector3 localScale;
		}
		
		[SerializeField]
		private List<PoseEntry> m_PoseEntries;
	}
}
