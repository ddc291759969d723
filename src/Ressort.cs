/*
 * Drives a hinged spring platform through a one-shot cycle. After ressortDelay the hinge motor
 * fires at full force and speed. After springResetDelay it reverses at a quarter of both, so -450
 * becomes 112.5 the other way. One second later the motor is released and activated clears, and
 * until then further triggers are ignored.
 */
using BraneNor.Collectables;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ressort : MonoBehaviour
{

    public HingeJoint platformJoint;

    public bool activated;
    public float ressortDelay = .75f;

    public float springResetDelay = 1.5f;

    public float motorForce = 1750;
    public float motorVelocity = -450;

    public void ActivateSpring()
    {
        if (!activated)
        {
            StartCoroutine(activateSpring());
        }
    }

    IEnumerator activateSpring()
    {
        activated = true;
        yield return new WaitForSeconds(ressortDelay);
        var jm = platformJoint.motor;
        jm.force = motorForce;
        jm.targetVelocity = motorVelocity;
        platformJoint.motor = jm;
        platformJoint.useMotor = true;
        StartCoroutine(deactivateSpring());
    }

    IEnumerator deactivateSpring()
    {
        yield return new WaitForSeconds(springResetDelay);

        var jm = platformJoint.motor;
        jm.force = motorForce * .25f;
        jm.targetVelocity = -motorVelocity * .25f;
        platformJoint.motor = jm;

        yield return new WaitForSeconds(1);

        platformJoint.useMotor = false;
        activated = false;
    }
}
