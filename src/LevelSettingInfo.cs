/*
 * Attaches one public LevelSetting field to a GameObject, so the value can be set per object.
 */
using UnityEngine;

public class LevelSettingInfo : MonoBehaviour
{
    public LevelSetting levelSetting;
}
