/*
 * Turns this object's child rigidbodies into a rope that hangs kinematic until ActivateRope
 * releases it. Piece masses are graded along the rope, and starting poses are saved so the restart
 * event can put the pieces back.
 */
using BraneNor.Collectables;
using UnityEngine;

public class Rope : MonoBehaviour
{
    public Rigidbody[] ropePieces;
    public bool activated;

    public Vector2 minMaxPiecesMass;
    public AnimationCurve massCurve;
    public TransformState[] ropePiecesInfo;

    public bool useLevelReset = true;

    private void Start()
    {
        // The first child is skipped, so 11 children yield 10 pieces.
        ropePieces = new Rigidbody[transform.childCount-1];
        for (int i = 1; i < transform.childCount; i++)
        {
            ropePieces[i-1] = transform.GetChild(i).GetComponent<Rigidbody>();
        }
        ConfigureRopeMass();
        GameEvents.RegisterEvent(GameEvent.on_restart, LevelReset);

        ropePiecesInfo = new TransformState[ropePieces.Length];
        for (int i = 0; i < ropePieces.Length; i++)
        {
            ropePiecesInfo[i] = new TransformState(ropePieces[i].transform);
        }
    }

    public void LevelReset()
    {
        if (useLevelReset)
        {
            activated = false;
            for (int i = 0; i < ropePieces.Length; i++)
            {
                ropePieces[i].isKinematic = true;
                ropePiecesInfo[i].Apply(ropePieces[i].transform);
            }
        }
    }

    void ConfigureRopeMass()
    {
        for (int i = 0; i < ropePieces.Length; i++)
        {
            // Mass follows massCurve at i / Length, clamped to 0..1. With 10 pieces, min 1, max 5
            // and a linear curve, piece 5 gets 3.
            ropePieces[i].mass = Mathf.Lerp(minMaxPiecesMass.x, minMaxPiecesMass.y, Mathf.Clamp01(massCurve.Evaluate(((float)i) / (float)ropePieces.Length)));
        }
    }

    public void ActivateRope()
    {
        // Releases the pieces once; LevelReset clears the flag and makes them kinematic again.
        if (!activated)
        {
            activated = true;
            for (int i = 0; i < ropePieces.Length; i++)
            {
                ropePieces[i].isKinematic = false;
            }
        }
    }
}
