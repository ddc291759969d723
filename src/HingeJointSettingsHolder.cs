/*
 * Serializable copies of HingeJoint settings and of the joint structs Unity uses for limits, motor
 * and spring. The small structs convert both ways: the constructor copies fields from Unity's
 * struct, and the Get method builds a new Unity struct back. HingeJointSettingsHolder mirrors the
 * joint's properties as plain fields, so they can be stored and later applied to a joint.
 */
using System;
using UnityEngine;

[Serializable]
public class HingeJointSettingsHolder
{
    public Vector3 anchor;
    public float angle;
    public bool autoConfigureConnectedAnchor;
    public Vector3 axis;
    public float breakForce;
    public float breakTorque;
    public Vector3 connectedAnchor;
    public Rigidbody connectedBody;
    public float connectedMassScale;
    public Vector3 currentForce;
    public Vector3 currentTorque;
    public bool enablePreprocessing;
    public bool enableCollision;
    public JointLimitsStruct limits;
    public float massScale;
    public JointMotorStruct motor;
    public JointSpringStruct spring;
    public bool useLimits;
    public bool useMotor;
    public bool useSpring;
    public float velocity;
}

[Serializable]
public struct JointLimitsStruct
{
    public float min;
    public float max;

    /// <summary>
    /// Copies only min and max.
    /// </summary>
    public JointLimitsStruct(JointLimits limits)
    {
        min = limits.min;
        max = limits.max;
    }

    public JointLimits GetJointLimit()
    {
        // Fields of JointLimits other than min and max keep their zero defaults in the new struct.
        return new JointLimits() { min = min, max = max };
    }
}

[Serializable]
public struct JointMotorStruct
{
    public float force;
    public float targetVelocity;

    /// <summary>
    /// Copies force and targetVelocity.
    /// </summary>
    public JointMotorStruct(JointMotor motor)
    {
        force = motor.force;
        targetVelocity = motor.targetVelocity;
    }

    public JointMotor GetJointMotor()
    {
        // Fields of JointMotor other than force and targetVelocity keep their zero defaults in the
        // new struct.
        return new JointMotor() { force = force, targetVelocity = targetVelocity };
    }
}

[Serializable]
public struct JointSpringStruct
{
    public float spring;
    public float damper;
    public float targetPosition;

    /// <summary>
    /// The parameter shares the field's name, so this.spring is needed to assign the field.
    /// </summary>
    public JointSpringStruct(JointSpring spring)
    {
        this.spring = spring.spring;
        damper = spring.damper;
        targetPosition = spring.targetPosition;
    }

    public JointSpring GetJointSpring()
    {
        return new JointSpring() { spring = spring, damper = damper, targetPosition = targetPosition };
    }
}
