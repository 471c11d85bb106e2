/*
 * An empty MonoBehaviour whose Start and Update contain no code.
 */
using UnityEngine;

public class RewardsTimeBehaviour : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
