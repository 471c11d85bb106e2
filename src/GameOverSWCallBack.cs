/*
 * Broadcasts the gameOverSW message when the attached particle system stops.
 */
using UnityEngine;

public class GameOverSWCallBack : MonoBehaviour
{
    private void OnParticleSystemStopped()
    {
        Messenger.Broadcast("gameOverSW");
    }
}
