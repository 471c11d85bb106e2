/*
 * Turns a collision from a body or enemyBody layer object into the tutorial's finish sequence, and
 * does so once. It switches to the end camera, makes the hit ragdoll heavier and its joints
 * breakable, and turns on the buoyancy effector. It then starts two coroutines that run side by
 * side: one fades the water and saw colours, and one slows time. When the slowdown ends it starts
 * EndMessage. EndMessage restores normal time and then broadcasts "winPanel". All three coroutines
 * read or write the global Time.timeScale and Time.fixedDeltaTime, so their timing depends on each
 * other.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;

public class TutorialSawEnd : MonoBehaviour
{
    public BuoyancyEffector2D effector;

    public SpriteRenderer waterSprite;
    public Color waterEndColor;

    public SpriteRenderer[] sawSprites;
    public Color sawEndColor;

    public float changeColorTime;

    public float breakForce;
    public float breakTorque;

    public CinemachineVirtualCamera endCam;

    public float endTimeScale;

    public float changeTime;

    /// <summary>
    /// Set after the first qualifying hit, so collisions from further limbs do not restart the
    /// coroutines or re-apply the physics changes.
    /// </summary>
    private bool applied = false;

    public float fullTimescaleWaitTime;

    public TutorialSawEnd()
    {
		AndroidModel.AdInjectLog("xxz   TutorialSawEnd::.ctor");
    }

    void OnCollisionEnter2D(Collision2D other)
    {
		AndroidModel.AdInjectLog("xxz   TutorialSawEnd::OnCollisionEnter2D");


		if (other.gameObject.layer == LayerMask.NameToLayer("body") || other.gameObject.layer == LayerMask.NameToLayer("enemyBody"))
        {
            if (!applied)
            {
                // Starts from normal speed, matching the value of 1 that ChangeTimeScale lerps
                // from.
                Time.timeScale = 1;

                endCam.enabled = true;

                // With a parent, every rigidbody and spring under the parent is changed, so the
                // whole ragdoll is affected and not just the limb that hit; without one, only the
                // hit object and its children are changed.
                if (other.transform.parent != null)
                {
                    ChangeRb(other.transform.parent.GetComponentsInChildren<Rigidbody2D>());
                    ChangeSprings(other.transform.parent.GetComponentsInChildren<SpringJoint2D>());
                }
                else
                {
                    ChangeRb(other.transform.GetComponentsInChildren<Rigidbody2D>());
                    ChangeSprings(other.transform.GetComponentsInChildren<SpringJoint2D>());
                }

                effector.enabled = true;
                StartCoroutine(ChangeColor());

                StartCoroutine(ChangeTimeScale());

                applied = true;
            }
        }
    }

    void ChangeRb(Rigidbody2D[] array)
    {
		AndroidModel.AdInjectLog("xxz   TutorialSawEnd::ChangeRb");


		foreach (Rigidbody2D r in array)
        {
            r.gravityScale = 5;
            r.mass = 2;
            r.angularDrag = 2;
            r.drag = 2;

            // Hinge joints on the same objects become breakable at the configured force and
            // torque, so they can snap under the heavier mass and gravity.
            var joint = r.GetComponent<HingeJoint2D>();
            if (joint != null)
            {
                joint.breakForce = breakForce;
                joint.breakTorque = breakTorque;
            }
        }
    }

    void ChangeSprings(SpringJoint2D[] array)
    {
		AndroidModel.AdInjectLog("xxz   TutorialSawEnd::ChangeSprings");


		foreach (SpringJoint2D spring in array)
        {
            if (spring != null )
            {
                spring.breakForce = breakForce;
                spring.breakTorque = breakTorque;
            }
        }
    }

    IEnumerator ChangeColor()
    {
		AndroidModel.AdInjectLog("xxz   TutorialSawEnd::ChangeColor");


        // Uses real time, so this delay is not stretched by the slowdown that ChangeTimeScale
        // starts at the same moment.
        yield return new WaitForSecondsRealtime(fullTimescaleWaitTime);

        float timer = 0;

        Color waterStartColor = waterSprite.color;

        // Every saw fades from the first saw's colour, so saws that start with different colours
        // jump to it; an empty array throws here.
        Color sawStartColor = sawSprites[0].color;

        while (timer <= 1)
        {
            // Scaled deltaTime makes the fade slow down as time slows. For example, with
            // changeColorTime 2 at scale 1 and 60 fps, timer grows by about 0.0083 per frame,
            // which is about 120 frames.
            timer += Time.deltaTime / changeColorTime;

            waterSprite.color = Color.Lerp(waterStartColor, waterEndColor, timer);

            foreach (var s in sawSprites)
            {
                s.color = Color.Lerp(sawStartColor, sawEndColor, timer);
            }

            yield return null;
        }

        // Lerp clamps at 1, and these assignments fix the exact end colours after the last partial
        // step.
        waterSprite.color = waterEndColor;

        foreach (var s in sawSprites)
        {
            s.color = sawEndColor;
        }
    }

    IEnumerator ChangeTimeScale()
    {
		AndroidModel.AdInjectLog("xxz   TutorialSawEnd::ChangeTimeScale");


		float timer = 0;

        while (timer < 1)
        {
            // The step uses scaled deltaTime, which shrinks as timeScale drops, so the ramp
            // stretches itself out in real time. For example, with endTimeScale 0.2, timer 0.5
            // gives a scale of 0.6.
            timer += Time.deltaTime / changeTime;

            Time.timeScale = Mathf.Lerp(1, endTimeScale, timer);

            // 0.02 is the default physics step. Scaling it with timeScale keeps about 50 physics
            // steps per real second, so slow motion stays smooth instead of stepping coarsely.
            Time.fixedDeltaTime = 0.02F * Time.timeScale;

            yield return null;
        }

        Time.timeScale = endTimeScale;

        Time.fixedDeltaTime = 0.02F * Time.timeScale;

        StartCoroutine(EndMessage());


    }

    IEnumerator EndMessage()
    {
		AndroidModel.AdInjectLog("xxz   TutorialSawEnd::EndMessage");


		// Real time again, because the game is still at endTimeScale here and a scaled wait would
		// last much longer.
		yield return new WaitForSecondsRealtime(2);

        // Time must be back to normal before the win panel appears, or the next screen would run
        // in slow motion.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;


        Messenger<bool>.Broadcast("winPanel", false);
    }
}
