/*
 * Groups one arm's shoulder and elbow hinges with its knuckle body. The pose methods set the elbow
 * rotation and the angle limits of both joints for facing normally or flipped. SetMotor sets a
 * joint's motor speed and torque, then enables it.
 */
using UnityEngine;
using System;


[System.Serializable]
public class MeleeHand {

	public HingeJoint2D shoulder;
	public HingeJoint2D elbow;


	public Rigidbody2D knuckle;
	public Knuckle punchCon;


	internal void SetNormalPosition(float elbowNormalMin, float elbowNormalMax, float shoulderNormalMin, float shoulderNormalMax) {
		// The flipped pose uses the same components with w negated.
		elbow.transform.rotation = new Quaternion(0, 0, 1, 0.4f);
		SetLimits(elbow, elbowNormalMin, elbowNormalMax);
		SetLimits(shoulder, shoulderNormalMin, shoulderNormalMax);
	}

	internal void SetFlippedPosition(float elbowFlipMin, float elbowFlipMax, float shoulderFlipMin, float shoulderFlipMax) {
		elbow.transform.rotation = new Quaternion(0, 0, 1, -0.4f);
		SetLimits(elbow, elbowFlipMin, elbowFlipMax);
		SetLimits(shoulder, shoulderFlipMin, shoulderFlipMax);
	}

	void SetLimits(HingeJoint2D joint2D, float min, float max) {

		JointAngleLimits2D limits = new JointAngleLimits2D ();
		limits = joint2D.limits;
		limits.max = max;
		limits.min = min;
		joint2D.limits =limits;

		EnableLimit (joint2D, true);
	}
	/// <summary>
	/// Same copy, edit and write-back pattern as SetLimits. Speed goes to motorSpeed and force to
	/// maxMotorTorque.
	/// </summary>
	internal void SetMotor(HingeJoint2D joint2D, float speed, float force) {
		
		JointMotor2D motor = new JointMotor2D ();

		motor = joint2D.motor;
		motor.motorSpeed = speed; 
		motor.maxMotorTorque = force;
		joint2D.motor =motor;
		EnableMotor (joint2D, true);
	}



	internal void EnableMotor(HingeJoint2D joint2D, bool b) {
		if (joint2D == null) {
			return;
		}
		// A null joint is ignored, and the flag is written only when it differs.
		if (joint2D.useMotor!=b) {
			joint2D.useMotor =b;
		}
	}

	void EnableLimit(HingeJoint2D joint2D, bool b) {
		if (joint2D == null) {
			return;
		}
		if (joint2D.useLimits!=b) {
			joint2D.useLimits =b;
		}
	}

}
