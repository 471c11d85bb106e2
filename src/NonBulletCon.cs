/*
 * Pushes whatever a trap or other non-bullet hazard touches away from the contact and applies
 * damage through the base controller's gate. Offline the impulse is applied at once; online only
 * the master client picks the random jitter and broadcasts it, so every client pushes the same
 * body the same way.
 */
using UnityEngine;
using Photon.Pun;


public class NonBulletCon : CollisionEffectsController
{
    public float nonBulletImpactForce;

    public override void EnableVirtual()
    {
        noTarget = true;
    }

    public override void CollisionVirtual(Collision2D other)
    {
        ApplyNonBulletForce(other);
        if (canDamage)
        {
            ApplyDamage(other);
        }

        // Re-arms damage once the base cooldown has run out, so it takes effect from the next
        // collision on.
        if (damageCooldown <= 0)
        {
            canDamage = true;
        }
    }

    private void ApplyNonBulletForce(Collision2D other)
    {
        if(effectsList.damagebleType == DamagebleType.Traps && effectsList.trapsType == TrapsType.Saw)
            AudioManager.instance?.PlayOneShotShootMixer(trapAudioData.damageClip);

        if (!PhotonNetwork.IsConnected || photonView == null)
        {
            if (other.rigidbody != null)
            {
                // The push direction is the negated contact normal plus a random vector of length
                // up to 0.5, so repeated hits land at slightly varied angles.
                other.rigidbody.AddForceAtPosition(-(other.GetContact(0).normal + Random.insideUnitCircle / 2) * nonBulletImpactForce, other.GetContact(0).point, ForceMode2D.Impulse);
            }
        }
        else
        {
            PhotonView target = PhotonView.Get(other.gameObject);

            // Every client sees the collision, but only the master sends, so one collision yields
            // one RPC; a target without a PhotonView is never pushed online.
            if (PhotonNetwork.IsMasterClient && target != null && photonView != null)
            {
                photonView.RPC("NonBulletForceNetwork", RpcTarget.All, target.ViewID, other.GetContact(0).normal + Random.insideUnitCircle / 2, other.GetContact(0).point);
            }
        }
    }

    [PunRPC]
    private void NonBulletForceNetwork(int id, Vector2 normal, Vector2 point)
    {
        if (PhotonView.Find(id) != null)
        {
            Rigidbody2D rb = PhotonView.Find(id).GetComponent<Rigidbody2D>();

            if (rb != null)
            {
                rb.AddForceAtPosition(-normal * nonBulletImpactForce, point, ForceMode2D.Impulse);
            }
        }
    }
}
