/*
 * Keeps a collider off until the referenced Health drops to zero, then counts how long an enemy
 * body stays in its trigger. Once that total reaches fixedTimeToSkip, it stops the coroutines on a
 * found TrampTutor, restores the normal time scale and physics step, and broadcasts "winPanel"
 * once.
 */
using Ragdoll.HealthSystem;
using UnityEngine;

public class SkipTrigger : MonoBehaviour
{
    [SerializeField]
    Health health;
    public BoxCollider2D colToEnable;
    public float fixedTimeToSkip;
    private float time;
    bool skip;
    // Start is called before the first frame update
    void Start()
    {
        colToEnable.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(health?.health <= 0)
        {
            if (colToEnable.enabled == false)
                colToEnable.enabled = true;
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("enemyBody"))
        {
            // Accumulates per physics step rather than per frame; the total is never reset, so
            // separate stays add up.
            time += Time.fixedDeltaTime;
            if(time >= fixedTimeToSkip)
            {
                if (!skip)
                {
                    skip = true;
                    var tramp = FindObjectOfType<TrampTutor>();
                    if (tramp != null)
                        tramp.StopAllCoroutines();
                    Time.timeScale = 1;
                    Time.fixedDeltaTime = 0.02f;
                    Messenger<bool>.Broadcast("winPanel", false);
                }

            }
        }
    }
}
