/*
 * Sets the virtual camera's orthographic size once at start: an aspect at or below iPadRatio gets
 * iPadSize, e.g. 1.33 against 1.5, and wider screens get otherSize.
 */
using Cinemachine;
using UnityEngine;

public class CameraSizeChanger : MonoBehaviour
{
    public float iPadSize;
    public float otherSize;
    public float iPadRatio;

    CinemachineVirtualCamera virtCam;
    void Start()
    {
        virtCam = GetComponent<CinemachineVirtualCamera>();
        if (Camera.main.aspect <= iPadRatio)
        {
            virtCam.m_Lens.OrthographicSize = iPadSize;
        }
        else
        {
            virtCam.m_Lens.OrthographicSize = otherSize;
        }

    }


}
