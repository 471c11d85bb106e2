using UnityEngine;

/// <summary>
/// For pooling classes. Notifies the object pooler when an effect is enabled or disabled
/// </summary>
public class OnDisablePoolerMessage : MonoBehaviour
{
    void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   OnDisablePoolerMessage::OnEnable");
        ObjectPooler.instance.EnableEffect();
    }

    void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   OnDisablePoolerMessage::OnDisable");
        ObjectPooler.instance.DisableEffect();
    }

    public OnDisablePoolerMessage()
    {
        AndroidModel.AdInjectLog("xxz   OnDisablePoolerMessage::.ctor");
    }
}
