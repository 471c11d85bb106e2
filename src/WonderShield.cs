/*
 * Hit-counted shield: enabling resets its state and turns the collider and particles on, and
 * DisableShield turns both off once hitsToDisable hits have been counted.
 */
using UnityEngine;

public class WonderShield : MonoBehaviour {
    public int hitsToDisable;
    private int hitCounter;
    private ParticleSystem ps;
    internal Collider2D col;
    private bool nextReturn;
    private bool returned;

    private void Awake() {
        ps = GetComponentInChildren<ParticleSystem>();
        col = GetComponent<Collider2D>();
    }

    private void OnEnable() {
        nextReturn = false;
        returned = false;
        ps.Play();
        col.enabled = true;
        hitCounter = 0;
    }

    /// <summary>
    /// A collision with a non-bullet, or with a bullet of disableType lifeTime, is ignored once per
    /// enable: the first one only sets returned, and later ones count as normal hits.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other) {
        BulletDestroy collisionObject = other.gameObject.GetComponent<BulletDestroy>();
        if (collisionObject != null && collisionObject.type != BulletDestroy.disableType.lifeTime) {
            nextReturn = false;
        } else {
            nextReturn = true;
        }

        if (nextReturn && !returned) {
            returned = true;
            return;
        }

        hitCounter++;

        // With hitsToDisable 3, the third counted hit disables the shield.
        if (hitCounter >= hitsToDisable) {
            DisableShield();
        }
    }

    internal void DisableShield() {
        col.enabled = false;
        ps.Stop();
    }
}
