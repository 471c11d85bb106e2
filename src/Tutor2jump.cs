/*
 * The first time anything enters its trigger, shows the header text and the animation object,
 * swaps the animator to the jump controller, and re-arms the TutorJoystDisable by clearing its
 * used flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutor2jump : MonoBehaviour
{
    public TutorJoystDisable disabler;
    public Animator anim;
    public RuntimeAnimatorController jumpCon;
    public Text headerText;
    public GameObject anima;
    bool used;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!used)
        {
            headerText.text = "向上跳";
            headerText.enabled = true;
            anima.SetActive(true);
            anim.runtimeAnimatorController = jumpCon;
            used = true;
            disabler.used = false;
        }
    }
}
