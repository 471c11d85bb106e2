/*
 * Fires a laser beam on a repeating cycle: it waits timeRest, spawns and sets up a pooled beam,
 * and the beam calls Shoot again once it ends. Timing runs only offline or on the master client,
 * which triggers the spawn on every client by RPC.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

namespace Ragdoll.Guns.Laser
{
    internal class LaserTurret : MonoBehaviour
    {
        [SerializeField]
        private float timeShooting;
        [SerializeField]
        private float timeRest;
        [SerializeField]
        private CollisionEffectsController bulletPrefab;
        [SerializeField]
        private float lineForce;
        [SerializeField]
        private Transform shootPoint;

        private LaserLine line;
        private PhotonView photonView;
        void Start()
        {
            photonView = GetComponent<PhotonView>();
            Shoot();
        }
        internal void Shoot()
        {
            // Non-master clients never start the wait, so the Shoot call their beams make at the
            // end does nothing there.
            if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient))
                StartCoroutine(ShootIE());
        }
        private IEnumerator ShootIE()
        {
            float i = 0;
            while (i < timeRest)
            {
                i += Time.deltaTime;
                yield return null;
            }
            yield return null;
            if (!PhotonNetwork.IsConnected)
            {
                ShootMethod();
            }
            else if (PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("ShootMethod", RpcTarget.All);
            }
        }
        [PunRPC]
        private void ShootMethod()
        {
            // Item1 of the pooler's result is the bullet. It is parented to shootPoint, aimed
            // along shootPoint's up axis and given zero velocity, so it moves only with the
            // turret.
            var bullet = ObjectPooler.instance.GetPooledBullet(bulletPrefab).Item1;
            bullet.transform.position = shootPoint.position;
            bullet.transform.parent = shootPoint;
            bullet.transform.right = (Vector2)shootPoint.up.normalized;
            bullet.noTarget = true;
            bullet.gameObject.SetActive(true);
            bullet.rb.velocity = shootPoint.up.normalized * 0f;
            line = bullet.GetComponent<LaserLine>();
            line.turret = this;
            line.timeShooting = timeShooting;
            line.lineForce = lineForce;
            line.DrawLaser(bullet.gameObject.layer);
        }
    }
}
