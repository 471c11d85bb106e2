/*
 * On the first collision with a "body" or "enemyBody" layer object, sets the chest velocity of the
 * parent Itrampoline. It also places a pooled blood effect at the first contact point, aims it
 * along the contact normal, and parents it to the hit object so the effect follows it.
 */
using Person;
using UnityEngine;

public class ThornsTutor : MonoBehaviour
{
    public GameObject blood;
    public Vector2 forceDir;
    public float velocity;
    GameObject effect;
    RotateTextureSheet rotTex;
    /// <summary>
    /// Set on the first qualifying hit, so the launch and effect happen only once per instance.
    /// </summary>
    bool collided;

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (!collided && (other.gameObject.layer == LayerMask.NameToLayer("body") ||
      other.gameObject.layer == LayerMask.NameToLayer("enemyBody")))
        {
            collided = true;
            var player = other.transform.GetComponentInParent<Itrampoline>();
            // Only the direction of forceDir counts, because it is normalized: forceDir (3,4) with
            // velocity 10 gives (6,8).
            player.ChestRB().velocity = forceDir.normalized * velocity;
            GetEffect(blood, other, true);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(transform.position, (Vector2)transform.position + forceDir);
    }

    void GetEffect(GameObject go, Collision2D other, bool rotate)
    {
        if (go != null)
        {
            effect = ObjectPooler.instance.GetPooledObject(go);
            effect.transform.position = other.contacts[0].point;
            if (rotate == true)
            {
                effect.transform.forward = other.contacts[0].normal;
                rotTex = effect.GetComponent<RotateTextureSheet>();
                if (rotTex != null)
                {
                    rotTex.normal = other.contacts[0].normal;
                }
            }
            effect.transform.parent = other.transform;
            effect.SetActive(true);
        }
    }
}
