/*
 * Timed pooled shield: each enable restarts its particles, turns the collider on and schedules
 * DisableShield after witcherShieldTime. Hits replay a hit effect and call ObjectControlDelay on
 * bullets.
 */
using UnityEngine;

public class WitcherShield : MonoBehaviour {
    public ParticleSystem hitPS;
    private ParticleSystem ps;
    internal Collider2D col;

    private void Awake() {
        ps = GetComponentInChildren<ParticleSystem>();
        col = GetComponent<Collider2D>();
    }

    private void OnEnable() {
        // Cancels a disable still pending from an earlier enable, so a reused pooled shield does
        // not shut off early.
        CancelInvoke("DisableShield");
        ps.Play();
        col.enabled = true;
        Invoke("DisableShield", GlobalController.instance.gameSettings.specials.witcherShieldTime);
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // Stopping first makes the hit effect restart from the beginning on every hit.
        if (hitPS.isPlaying) {
            hitPS.Stop();
        }
        hitPS.Play();
        BulletDestroy bulletDestroy = other.gameObject.GetComponent<BulletDestroy>();
        if (bulletDestroy != null)
            bulletDestroy.ObjectControlDelay();
    }

    internal void DisableShield() {
        col.enabled = false;
        ps.Stop();
    }
}
