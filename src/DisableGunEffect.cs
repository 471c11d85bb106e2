/*
 * When this object's particle system reports that it has stopped, deactivates the linked gun
 * object, but only if onCallback is set; gun must be assigned beforehand.
 */
using UnityEngine;

/// <summary>
/// Добавляет выключение связанного объекта после проигрывания партиклов.
/// </summary>
public class DisableGunEffect : MonoBehaviour
{
    internal bool onCallback;
    internal GameObject gun;

    private void OnParticleSystemStopped()
    {
        AndroidModel.AdInjectLog("xxz   DisableGunEffect::OnParticleSystemStopped");
        if (onCallback)
        {
            gun.SetActive(false);
        }
    }

    public DisableGunEffect()
    {
        AndroidModel.AdInjectLog("xxz   DisableGunEffect::.ctor");
    }
}
