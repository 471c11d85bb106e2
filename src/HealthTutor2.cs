/*
 * Watches the Player health on this object and, on the first frame it reaches zero or below, turns
 * the body into a loose ragdoll. It stops the assigned particle systems, makes child rigidbodies
 * heavier with more drag, disables their hinges and child springs, and enables the virtual camera.
 * After two real-time seconds it broadcasts "winPanel" with false.
 */
using Person;
using System.Collections;
using UnityEngine;
using Cinemachine;

public class HealthTutor2 : MonoBehaviour
{
    public ParticleSystem[] systems;
    private Player player;
    public CinemachineVirtualCamera cam;
    /// <summary>
    /// Latches the death handling so Update runs it only once.
    /// </summary>
    bool dead;

    private void Start()
    {
        player = GetComponent<Player>();
    }

    private void Update()
    {
        if (!dead && player.health <= 0)
        {
            DisableSystems();
            ChangeRb(GetComponentsInChildren<Rigidbody2D>());
            ChangeSprings(GetComponentsInChildren<SpringJoint2D>());

            cam.enabled = true;
            dead = true;
            StartCoroutine(EndMessage());
        }
    }

    private void DisableSystems()
    {
        foreach (var s in systems)
        {
            s.Stop();
        }
    }


    IEnumerator EndMessage()
    {
        yield return new WaitForSecondsRealtime(2);
        Messenger<bool>.Broadcast("winPanel", false);
    }

    void ChangeRb(Rigidbody2D[] array)
    {
        foreach (var r in array)
        {
            r.gravityScale = 5f;
            r.mass = 2f;
            r.angularDrag = 2;
            r.drag = 2;
            var h = r.GetComponent<HingeJoint2D>();
            if (h != null)
                h.enabled = false;
        }
    }

    void ChangeSprings(SpringJoint2D[] array)
    {
        foreach (var spring in array)
        {
            if (spring != null)
                spring.enabled = false;
        }
    }

}
