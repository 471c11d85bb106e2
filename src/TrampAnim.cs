/*
 * Bounces whatever hits this trampoline and plays its jump animation. Each hit's layer is tested
 * against body and bullet masks that Start reads from the global settings. Objects on neither mask
 * get a fixed vertical speed. A player body whose Itrampoline parent allows it is launched along
 * the contact normal and told that it bounced. Every hit that is not a bullet plays the trampoline
 * sound.
 */
using UnityEngine;

public class TrampAnim : MonoBehaviour
{
    private Animator anim;
    public float nonPlayerVel;
    public float playerVel = 200f;
    public bool disableTrampoline;

    LayerMask bodyLayerMask;
    LayerMask bulletLayerMask;

    private void Start()
    {
        anim = GetComponent<Animator>();
        bodyLayerMask = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
        bulletLayerMask = GlobalController.instance.gameSettings.layerMask.bulletsLayerMask;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        anim.SetTrigger("Jump");
        // A layer is in a mask when OR-ing in its bit leaves the mask unchanged; e.g. mask 0b0100
        // and layer 2 give 1<<2 = 0b0100, so the test is true.
        bool isBody = bodyLayerMask == (bodyLayerMask | (1 << other.gameObject.layer));
        bool isBullet = bulletLayerMask == (bulletLayerMask | (1 << other.gameObject.layer));

        if(!isBody && !isBullet)
        {
            Vector2 v = other.rigidbody.velocity;
            v.y = nonPlayerVel;
            other.rigidbody.velocity = v;
        }
        if (isBody && !disableTrampoline)
        {
            Itrampoline trampolineGetter=null;
            if (other.gameObject.CompareTag("Player") || (other.transform.parent != null && other.transform.parent.CompareTag("Player")))
            {
                trampolineGetter = other.gameObject.GetComponentInParent<Itrampoline>();
            }

            if (trampolineGetter != null && trampolineGetter.CanTramp())
            {
                Vector2 v = trampolineGetter.ChestRB().velocity;
                // The vertical speed is replaced while the horizontal speed is added to: with
                // playerVel 200 and normal (0, -1), v.y becomes 200 and v.x is unchanged.
                v.y = playerVel * -other.contacts[0].normal.y;
                v.x = v.x + playerVel * other.contacts[0].normal.x;
                trampolineGetter.ChestRB().velocity = v;
                trampolineGetter.SetTrampoline();
            }
           
        }

        if (!isBullet)
        {
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.trampolineAudio);
        }
    }
}
