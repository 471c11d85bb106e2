/*
 * Drives a character's two ragdoll arms for melee by switching hinge motors, limits and knuckle
 * objects, and throws punches with alternating impulses. Update advances a timer every frame.
 * While the joystick is held, Punches fires the left hand once the cooldown has passed and the
 * right hand leftRightDelta seconds later, then resets the timer. Elbow and shoulder motors are
 * re-enabled between punches to pull the arms back. StopMelee, also callable as a Photon RPC,
 * leaves both arms limp and clears melee mode.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class MeleeCon : MonoBehaviour {
    private GunPosition gp;
    public MeleeHand leftHand, rightHand;

    /// <summary>
    /// The flipped angle limits mirror the normal ones by sign, and SetFlippedJoints also negates
    /// the motor forces.
    /// </summary>
    [Space]
    public float shoulderNormalMin = -150;
    public float shoulderNormalMax = -30;

    public float shoulderFlipMin = 150;
    public float shoulderFlipMax = 30;

    [Space]
    public float elbowNormalMin = -130;
    public float elbowNormalMax;

    public float elbowFlipMin = 130;
    public float elbowFlipMax;

    [Space]
    public float elbowMotorForce = -700;
    public float elbowMotorTorque = 100;
    public float shoulderMotorForce = 400;
    public float shoulderMotorTorque = 100;

    public float punchForce = 40;
    /// <summary>
    /// Seconds between punch pairs; leftRightDelta is the gap between the left and the right punch.
    /// </summary>
    public float cooldown = 0.5f;
    public float leftRightDelta = 0.25f;
    /// <summary>
    /// Time since the last right punch, or cooldown plus 0.001 just after a left punch.
    /// </summary>
    float punchTime;
    bool leftPunched;
    void Start() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::Start");

        gp = GetComponent<GunPosition>();

        // Starting at cooldown means the first punch can fire as soon as any time has passed.
        punchTime = cooldown;

        // Runs after gp is assigned, because StopMelee writes gp.melee.
        StopMelee();
    }

    internal void SetNormalJoints() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::SetNormalJoints");
        leftHand.SetNormalPosition(elbowNormalMin, elbowNormalMax, shoulderNormalMin, shoulderNormalMax);
        leftHand.SetMotor(leftHand.elbow, elbowMotorForce, elbowMotorTorque);
        leftHand.SetMotor(leftHand.shoulder, shoulderMotorForce, shoulderMotorTorque);

        rightHand.SetNormalPosition(elbowNormalMin, elbowNormalMax, shoulderNormalMin, shoulderNormalMax);
        rightHand.SetMotor(rightHand.elbow, elbowMotorForce, elbowMotorTorque);
        rightHand.SetMotor(rightHand.shoulder, shoulderMotorForce, shoulderMotorTorque);

        // Both joint setups show the knuckles, so fists appear as soon as melee joints are
        // applied.
        EnableKnuckles(true);
    }
    internal void SetFlippedJoints() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::SetFlippedJoints");
        leftHand.SetFlippedPosition(elbowFlipMin, elbowFlipMax, shoulderFlipMin, shoulderFlipMax);
        leftHand.SetMotor(leftHand.elbow, -elbowMotorForce, elbowMotorTorque);
        leftHand.SetMotor(leftHand.shoulder, -shoulderMotorForce, shoulderMotorTorque);

        rightHand.SetFlippedPosition(elbowFlipMin, elbowFlipMax, shoulderFlipMin, shoulderFlipMax);
        rightHand.SetMotor(rightHand.elbow, -elbowMotorForce, elbowMotorTorque);
        rightHand.SetMotor(rightHand.shoulder, -shoulderMotorForce, shoulderMotorTorque);

        EnableKnuckles(true);
    }
    [PunRPC]
    internal void StopMelee() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::StopMelee");
        // Turns motors and limits off so the arms hang freely, hides the knuckles and leaves melee
        // mode.
        leftHand.EnableMotor(leftHand.elbow, false);
        leftHand.EnableMotor(leftHand.shoulder, false);
        leftHand.shoulder.useLimits = false;
        leftHand.elbow.useLimits = false;

        rightHand.EnableMotor(rightHand.elbow, false);
        rightHand.EnableMotor(rightHand.shoulder, false);
        rightHand.shoulder.useLimits = false;
        rightHand.elbow.useLimits = false;

        EnableKnuckles(false);
        gp.melee = false;
    }

    void EnableKnuckles(bool b) {
        AndroidModel.AdInjectLog("xxz   MeleeCon::EnableKnuckles");
        // SetActive is called only when the current state differs from the requested one.
        if(rightHand.knuckle.gameObject.activeInHierarchy != b)
            rightHand.knuckle.gameObject.SetActive(b);
        if (leftHand.knuckle.gameObject.activeInHierarchy != b)
            leftHand.knuckle.gameObject.SetActive(b);
    }

    void Update() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::Update");
        // The timer advances even outside melee, so after a pause the first punch is not delayed.
        punchTime += Time.deltaTime;

        SetTrigger();

        if (gp.melee) {
            if(gp.joystick != Vector2.zero) {
                Punches();
            }

            // Between 0.1 s and the cooldown after a reset, the elbow motors pull the arms back
            // in.
            if (punchTime > 0.1f && punchTime < cooldown) {
                leftHand.EnableMotor(leftHand.elbow, true);
                rightHand.EnableMotor(rightHand.elbow, true);
            }

            if(gp.joystick == Vector2.zero) {
                leftHand.EnableMotor(leftHand.shoulder, true);
                rightHand.EnableMotor(rightHand.shoulder, true);

                // Releasing the joystick after only the left punch resets the timer, so the next
                // press waits a full cooldown and starts again with the left hand.
                if (leftPunched) {
                    punchTime = 0;
                    leftPunched = false;
                }
            }
        }
    }
    CircleCollider2D trigger; 
    internal bool isBot;
    void SetTrigger() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::SetTrigger");
        if (trigger != null) {
            if (!isBot) {
                var inputType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
                if (inputType == InputType.moveAndShoot) {
                    if (!trigger.enabled) {
                        trigger.enabled = true;
                    }
                    return;
                }
                if (inputType != InputType.moveAndShoot) {
                    if (trigger.enabled) {
                        trigger.enabled = false;
                    }
                    return;
                }
                return;
            }

            if (gp.joystick != Vector2.zero) {
                if (!trigger.enabled) {
                    trigger.enabled = true;
                }
                return;
            }
            if (gp.joystick == Vector2.zero) {
                if (trigger.enabled) {
                    trigger.enabled = false;
                }
            }
        }
    }
    void Punches() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::Punches");
        if (punchTime > cooldown) {
            if (!leftPunched) {
                LeftPunch();
            }
            // With cooldown 0.5 and delta 0.25, the left punch leaves the timer at 0.501, so the
            // right punch follows about 0.25 s later and never in the same frame.
            if (punchTime >= cooldown + leftRightDelta) {
                RightPunch();
            }
        }
    }
    void LeftPunch() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::LeftPunch");
        Punch(leftHand);

        punchTime = cooldown + 0.001f;

        leftPunched = true;
    }
    void RightPunch() {
        AndroidModel.AdInjectLog("xxz   MeleeCon::RightPunch");
        Punch(rightHand);
        punchTime = 0;

        leftPunched = false;
    }
    void Punch(MeleeHand hand) {
        AndroidModel.AdInjectLog("xxz   MeleeCon::Punch");
        // Motors are turned off so the impulse alone swings the arm.
        hand.EnableMotor(hand.elbow, false);
        hand.EnableMotor(hand.shoulder, false);

        EnableKnuckles(true);

        // Zeroing the velocity keeps earlier motion from adding to the punch; the impulse follows
        // the joystick direction at punchForce, whatever the stick's magnitude.
        hand.knuckle.velocity = Vector2.zero;
        hand.knuckle.AddForce(gp.joystick.normalized * punchForce, ForceMode2D.Impulse);

        if(hand.punchCon != null && hand.punchCon.anim != null)
            hand.punchCon.anim.SetTrigger("PunchAnim");
    }
}
