/*
 * Serializable pairing of a scene-name prefix with a background theme clip.
 */
using UnityEngine.UI;
using System;

[Serializable]
public class BgAudio
{
	public string sceneNameStartsWith;
	public UnityEngine.AudioClip bgTheme;
}
