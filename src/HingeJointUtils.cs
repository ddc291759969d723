/*
 * Snapshots a HingeJoint's settings into a HingeJointSettingsHolder and rebuilds a joint from one.
 * GetSettings fills a new holder, and WriteSettingsToAsset overwrites an existing one with the
 * same fields. Limits, motor and spring pass through wrapper structs in both directions. GetJoint
 * adds a fresh HingeJoint to the body's GameObject and applies only the writable settings.
 */
using UnityEngine;

public static class HingeJointUtils {
	
	public static HingeJointSettingsHolder GetSettings(HingeJoint hj)
	{
		HingeJointSettingsHolder toReturn = new HingeJointSettingsHolder();

		toReturn.anchor = hj.anchor;
		// angle, currentForce, currentTorque and velocity are runtime readings; they are captured,
		// but GetJoint does not apply them.
		toReturn.angle = hj.angle;
		toReturn.autoConfigureConnectedAnchor = hj.autoConfigureConnectedAnchor;
		toReturn.axis = hj.axis;
		toReturn.breakForce = hj.breakForce;
		toReturn.breakTorque = hj.breakTorque;
		toReturn.connectedAnchor = hj.connectedAnchor;
		// Copies the reference, so a rebuilt joint connects to the same Rigidbody.
		toReturn.connectedBody = hj.connectedBody;
		toReturn.connectedMassScale = hj.connectedMassScale;
		toReturn.currentForce = hj.currentForce;
		toReturn.currentTorque = hj.currentTorque;
		toReturn.enablePreprocessing = hj.enablePreprocessing;
		toReturn.enableCollision = hj.enableCollision;
		toReturn.limits = new JointLimitsStruct(hj.limits);
		toReturn.massScale = hj.massScale;
		toReturn.motor = new JointMotorStruct(hj.motor);
		toReturn.spring = new JointSpringStruct(hj.spring);
		toReturn.useLimits = hj.useLimits;
		toReturn.useMotor = hj.useMotor;
		toReturn.useSpring = hj.useSpring;
		toReturn.velocity = hj.velocity;
		
		return toReturn;
	}

	/// <summary>
	/// Mirrors GetSettings field for field but writes into a holder the caller owns, so a change to
	/// one list of fields must be made to the other.
	/// </summary>
	public static void WriteSettingsToAsset(HingeJointSettingsHolder holder, HingeJoint hj)
	{
		holder.anchor = hj.anchor;
		holder.angle = hj.angle;
		holder.autoConfigureConnectedAnchor = hj.autoConfigureConnectedAnchor;
		holder.axis = hj.axis;
		holder.breakForce = hj.breakForce;
		holder.breakTorque = hj.breakTorque;
		holder.connectedAnchor = hj.connectedAnchor;
		holder.connectedBody = hj.connectedBody;
		holder.connectedMassScale = hj.connectedMassScale;
		holder.currentForce = hj.currentForce;
		holder.currentTorque = hj.currentTorque;
		holder.enablePreprocessing = hj.enablePreprocessing;
		holder.enableCollision = hj.enableCollision;
		holder.limits = new JointLimitsStruct(hj.limits);
		holder.massScale = hj.massScale;
		holder.motor = new JointMotorStruct(hj.motor);
		holder.spring = new JointSpringStruct(hj.spring);
		holder.useLimits = hj.useLimits;
		holder.useMotor = hj.useMotor;
		holder.useSpring = hj.useSpring;
		holder.velocity = hj.velocity;
	}

	public static HingeJoint GetJoint(Rigidbody target, HingeJointSettingsHolder settings)
	{
		// Each call adds another joint; any HingeJoint already on the object stays in place.
		HingeJoint toReturn = target.gameObject.AddComponent<HingeJoint>();

		toReturn.anchor = settings.anchor;
		toReturn.autoConfigureConnectedAnchor = settings.autoConfigureConnectedAnchor;
		toReturn.axis = settings.axis;
		toReturn.breakForce = settings.breakForce;
		toReturn.breakTorque = settings.breakTorque;
		toReturn.connectedAnchor = settings.connectedAnchor;
		toReturn.connectedBody = settings.connectedBody;
		toReturn.connectedMassScale = settings.connectedMassScale;
		toReturn.enablePreprocessing = settings.enablePreprocessing;
		toReturn.enableCollision = settings.enableCollision;
		// Turns the wrapper structs back into Unity's joint structs.
		toReturn.limits = settings.limits.GetJointLimit();
		toReturn.massScale = settings.massScale;
		toReturn.motor = settings.motor.GetJointMotor();
		toReturn.spring = settings.spring.GetJointSpring();
		toReturn.useLimits = settings.useLimits;
		toReturn.useMotor = settings.useMotor;
		toReturn.useSpring = settings.useSpring;		
		return toReturn;
	}
}
