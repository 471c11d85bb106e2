/*
 * Fires a single Cinemachine impulse from the impulse source on the same object when it starts,
 * shaking the cameras that listen to it.
 */
using Cinemachine;
using UnityEngine;

public class EndGameCamShake : MonoBehaviour
{
    public EndGameCamShake()
    {
        AndroidModel.AdInjectLog("xxz   EndGameCamShake::.ctor");
    }

    // Start is called before the first frame update
    void Start()
    {
        AndroidModel.AdInjectLog("xxz   EndGameCamShake::Start");

        GetComponent<CinemachineImpulseSource>().GenerateImpulse();
    }
}
