/*
 * Draws a pooled laser beam from its own position along its local right axis, sized by a raycast,
 * and pushes any rigidbody it touches. The turret sets turret, timeShooting and lineForce, then
 * calls DrawLaser. The beam keeps its collider on for timeShooting seconds, then hands control
 * back to the turret's Shoot and switches itself off.
 */
using System.Collections;
using UnityEngine;

namespace Ragdoll.Guns.Laser
{
    [RequireComponent(typeof(LineRenderer), typeof(EdgeCollider2D))]
    internal class LaserLine : MonoBehaviour
    {
        [SerializeField]
        private Gradient thinGrad;
        [SerializeField]
        private float thinWidth;
        [SerializeField]
        private float thinTime;

        [SerializeField]
        private Material[] thickMat;
        [SerializeField]
        private Material thinLineMat;
        [SerializeField]
        private float rayLenght;
        [SerializeField]
        private float maxSegmentLenght;
        [SerializeField]
        private LayerMask layersToHit;
        [SerializeField]
        private ParticleSystem system;
        /// <summary>
        /// Impulse applied along the beam on each contact; the turret sets it before DrawLaser.
        /// </summary>
        internal float lineForce;

        private float startWidth;
        [SerializeField]
        private LineRenderer line;
        [SerializeField]
        internal EdgeCollider2D col;
        internal LaserTurret turret;
        internal float timeShooting;
        private LayerMask newLayers;
        private Gradient startColor;

        private Coroutine cor;

        /// <summary>
        /// Caches the prefab's width and gradient so SetThickLine can restore them every frame.
        /// </summary>
        void Awake()
        {
            startWidth = line.startWidth;
            startColor = line.colorGradient;
        }
        private void OnEnable()
        {
            // The collider stays off until FadeLine starts, so a pooled beam pushes nothing before
            // it is drawn.
            col.enabled = false;
            line.startWidth = startWidth;
        }
        internal void DrawLaser(LayerMask layer)
        {
            // Masking with int.MaxValue clears the top bit, so layer 31 is never hit even if it is
            // set in layersToHit.
            newLayers = layersToHit & int.MaxValue;
            // Turned off only for this cast so trigger colliders don't stop the beam, then set
            // back to true.
            Physics2D.queriesHitTriggers = false;
            var hit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
            Physics2D.queriesHitTriggers = true;
            SetLineSegments(hit);
            cor = StartCoroutine(FadeLine());
        }
        private void SetLineSegments(RaycastHit2D hit)
        {
            float beamLength;
            if (hit)
            {
                beamLength = Vector2.Distance(transform.position, hit.point);
            }
            else
            {
                beamLength = rayLenght;
            }
            // Example: a 7 unit beam with maxSegmentLenght 3 rounds 2.33 to 2 segments, step 3.5,
            // points at x 0, 3.5 and 7; a very short beam still gets one segment.
            int segments = Mathf.RoundToInt(beamLength / maxSegmentLenght);
            if (segments < 1)
                segments = 1;
            float step = beamLength / segments;
            Vector3[] positions = new Vector3[segments + 1];


            var shape = system.shape;
            // The particle shape spans the beam: its radius is half the length, and its local x
            // moves to that radius, which centres it over the beam.
            shape.radius = beamLength / 2;
            Vector3 localPos = system.gameObject.transform.localPosition;
            system.gameObject.transform.localPosition = new Vector3(shape.radius, localPos.y, localPos.z);
            for (int i = 0; i < segments + 1; i++)
            {
                positions[i] = new Vector3(step * i, 0, 0);
            }
            line.positionCount = segments + 1;
            line.SetPositions(positions);
            var p = col.points;
            // Only the second edge collider point moves to the beam end; the first stays where the
            // prefab put it.
            p[1] = positions[positions.Length - 1];
            col.points = p;
        }
        private void SetThinLine()
        {
            line.colorGradient = thinGrad;
            line.startWidth = thinWidth;
            line.material = thinLineMat;
        }
        private void SetThickLine()
        {
            line.colorGradient = startColor;
            line.startWidth = startWidth;
            line.materials = thickMat;
        }
        /// <summary>
        /// Re-applies the thick look every frame for timeShooting seconds, waits one more frame,
        /// then recycles the beam through Reuse.
        /// </summary>
        private IEnumerator FadeLine()
        {
            col.enabled = true;
            float i = 0;
            while (i < timeShooting)
            {
                SetThickLine();
                i += Time.deltaTime;
                yield return null;
            }
            yield return null;
            Reuse();
        }
        private void Reuse()
        {
            if (cor != null)
                StopCoroutine(cor);
            // Shoot runs its wait on the turret, so it keeps going after this object is switched
            // off on the next line.
            turret.Shoot();
            gameObject.SetActive(false);
        }
        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other.rigidbody != null)
            {
                other.rigidbody.AddForce(transform.right * lineForce, ForceMode2D.Impulse);
            }
            if (other.gameObject != null)
            {
                // Casts again so the drawn beam and its collider end at the new nearest blocker;
                // exit contacts do the same so the beam can grow back.
                Physics2D.queriesHitTriggers = false;
                var hit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
                Physics2D.queriesHitTriggers = true;
                SetLineSegments(hit);
            }
        }
        private void OnCollisionExit2D(Collision2D other)
        {
            if (other.gameObject != null)
            {
                Physics2D.queriesHitTriggers = false;
                var hit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
                Physics2D.queriesHitTriggers = true;
                SetLineSegments(hit);
            }
        }
    }
}
