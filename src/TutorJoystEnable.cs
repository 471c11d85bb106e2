/*
 * Calls tutorCon.AfterJump once, the first time a collider with a GunPosition whose gunRB is set
 * enters this trigger.
 */
using UnityEngine;

public class TutorJoystEnable : MonoBehaviour
{
    public TutorialJoystick tutorCon;
    bool used = false;

    public TutorJoystEnable()
    {
		AndroidModel.AdInjectLog("xxz   TutorJoystEnable::.ctor");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
		AndroidModel.AdInjectLog("xxz   TutorJoystEnable::OnTriggerEnter2D");


		var gun = other.GetComponent<GunPosition>();
        // Colliders without a GunPosition, or with no gunRB yet, are ignored and do not use up the
        // single trigger.
        if (!used && gun != null && gun.gunRB != null)
        {
            tutorCon.AfterJump();

            used = true;
        }
    }
}
