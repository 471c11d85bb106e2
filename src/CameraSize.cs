/*
 * Derives the framing transposer's ortho size limits from a level width and the screen shape, and
 * reports camera sizes to callers.
 */
using Cinemachine;
using UnityEngine;

[ExecuteAlways]
public class CameraSize : MonoBehaviour
{
    public CinemachineVirtualCamera cam;
    public float levelWidth;
    public float minMaxDelta;

    CinemachineFramingTransposer fr;
    Camera mainCam;

    private void Awake()
    {
        if(mainCam == null)
        {
            mainCam = Camera.main;
        }
        
        fr = cam.GetCinemachineComponent<CinemachineFramingTransposer>();
        // The maximum size is levelWidth × height / width, so size × aspect equals levelWidth;
        // e.g. 20 on 1920×1080 gives 11.25, making the minimum 11.25 / 2 − minMaxDelta.
        fr.m_MaximumOrthoSize = levelWidth * Screen.height / Screen.width;
        fr.m_MinimumOrthoSize = fr.m_MaximumOrthoSize / 2 - minMaxDelta;
    }

    internal float GetMinSize()
    {
        return levelWidth * Screen.height / Screen.width - minMaxDelta;
    }

    internal float GetCurrentWidth()
    {
        return GetCurrentSize()*mainCam.aspect;
    }

    internal float GetCurrentSize()
    {
        if (mainCam == null)
        {
            mainCam = Camera.main;
        }
        return mainCam.orthographicSize;
    }

    internal float GetAvgSize()
    {
        return (fr.m_MaximumOrthoSize+fr.m_MinimumOrthoSize) / 2;
    }
}
