/*
 * Drives each level element through RunAndJump on the parkour scene that holds it, steps fixed
 * frame counts, and asserts on the element's joints, rigidbodies or the player's state. Restart
 * clicks the in-level restart button and lets two frames pass, so the checks after it see the
 * reset state. RunAndJump called without a scene then retries the level already loaded. The barrel
 * test also swaps Console.Out to count the sound lines written during play.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Map elements on the default flight path: each level's run and jump reaches them.
public class MapJobTests : TestBase
{
    /// <summary>
    /// Returns an active component of that type from the loaded scenes, using Unity's object
    /// search.
    /// </summary>
    static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    static void Restart()
    {
        Play.Click("restart");
        EngineHost.Frames(2);
    }

    [Fact]
    public void PistonExtendsOnAHeadHitReturnsEvenAcrossARestartFiresAgainAndTheRessortPlatformLaunches()
    {
        // Frames are counted from the jump. By frame 60 the piston is out at 3. By frame 105 the
        // launch platform's motor runs at -450. By frame 345 the piston is back at 0 and the motor
        // is off.
        ParkourJobTests.RunAndJump("parkour_8");
        Piston piston = Find<Piston>();
        HingeJoint platform = Find<Ressort>().platformJoint;
        EngineHost.Frames(60);
        Assert.Equal(3f, piston.pistonJoint.targetPosition.y);
        Assert.False(platform.useMotor);
        EngineHost.Frames(45);
        Assert.True(platform.useMotor);
        Assert.Equal(-450f, platform.motor.targetVelocity);
        EngineHost.Frames(240);
        Assert.Equal(0f, piston.pistonJoint.targetPosition.y);
        Assert.False(platform.useMotor);

        // The head's sender is reusable: the next try hits it again.
        Restart();
        ParkourJobTests.RunAndJump();
        EngineHost.Frames(60);
        Assert.Equal(3f, piston.pistonJoint.targetPosition.y);
        // A restart while it is out leaves its return pending.
        Restart();
        // No jump follows this restart, so the return to 0 within 300 frames comes from the
        // earlier hit alone.
        EngineHost.Frames(300);
        Assert.Equal(0f, piston.pistonJoint.targetPosition.y);
    }

    [Fact]
    public void SwingsAndRopeActivateOnTheirTripwireAndResetOnRestart()
    {
        ParkourJobTests.RunAndJump("parkour_9");
        // Piece 2 of the swings is the one checked as the seat; it starts kinematic at y 2.9 and
        // falls once the tripwire frees it.
        Rigidbody seat = Find<Swings>().swingsPieces[2];
        EngineHost.Frames(120);
        Assert.False(seat.isKinematic);
        Assert.True(seat.transform.position.y < 2f);
        // Level 9's view: the camera zooms out over the level.
        Assert.True(Camera.main.orthographicSize > 10f);
        // Restart makes the seat kinematic again at its start height, compared to three decimals.
        Restart();
        Assert.True(seat.isKinematic);
        Assert.Equal(2.9f, seat.transform.position.y, 3);

        ParkourJobTests.RunAndJump("parkour_7");
        Rope rope = Find<Rope>();
        EngineHost.Frames(80);
        Assert.True(rope.activated);
        // Piece 4 of the rope drops below y 2 once activated. The restart below puts it back at y
        // 2.7 and clears activated, and a new run sets it again.
        Assert.True(rope.ropePieces[4].transform.position.y < 2f);
        Restart();
        Assert.False(rope.activated);
        Assert.Equal(2.7f, rope.ropePieces[4].transform.position.y, 3);
        ParkourJobTests.RunAndJump();
        EngineHost.Frames(80);
        Assert.True(rope.activated);
    }

    [Fact]
    public void SpeedUpZonePushesTheRagdollThroughItsBox()
    {
        ParkourJobTests.RunAndJump("parkour_2");
        Rigidbody spine = ParkourJobTests.Limb("spine0");
        EngineHost.Frames(5);
        // Baseline x speed, five frames after the jump; 40 frames later the x speed must be more
        // than 3 above it.
        float launch = spine.velocity.x;
        EngineHost.Frames(40);
        Assert.True(spine.velocity.x > launch + 3f);
    }

    [Fact]
    public void TouchedBarrelExplodesWithSoundAndParticleChainsToItsNeighbourAndPushesAndHurts()
    {
        var output = new StringWriter();
        // Console.Out is swapped for a StringWriter so the sound lines can be counted. It is
        // restored in finally so that a failing assertion does not leave later tests writing into
        // it.
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            ParkourJobTests.RunAndJump("parkour_5");
            Rigidbody spine = ParkourJobTests.Limb("spine0");
            EngineHost.Frames(45);
            // The vertical speed must rise between frames 45 and 50, which is the blast pushing
            // the ragdoll.
            float before = spine.velocity.y;
            EngineHost.Frames(5);
            Assert.True(spine.velocity.y > before);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Two explosion sounds and two particle objects stand for the touched barrel plus the
        // neighbour it chained to, with one barrel object still in the scene.
        Assert.Equal(2, Regex.Matches(output.ToString(), @"\[sound\] explosion").Count);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ExplosionParticle>().Length);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ExplosiveBarrel>());
        float health = CanvasManager.instance.inGameCanvasController.healthBarValue;
        // The ragdoll is hurt by the blasts but not killed: health stays above 0 and under 0.6.
        Assert.True(health > 0f && health < 0.6f);
    }

    [Fact]
    public void ZiplineGrabRidesFromAnchorToAnchorAndResetsOnRestart()
    {
        ParkourJobTests.RunAndJump("parkour_6");
        var zipline = Find<BraneNor.Map.Zipline>();
        Vector3 start = zipline.ziplineWalkerT.position;
        EngineHost.Frames(50);
        // After 50 frames the player is grabbing and the walker hangs from the first anchor. 30
        // frames later it has moved on to the second anchor and passed it in x.
        Assert.True(StickmanPlayer.instance.physicsAnimationController.physicsController.isGrabbing);
        Assert.Same(zipline.anchors[0].rb, zipline.walker.connectedBody);
        EngineHost.Frames(30);
        Assert.Same(zipline.anchors[1].rb, zipline.walker.connectedBody);
        Assert.True(zipline.ziplineWalkerT.position.x > zipline.anchors[1].t.position.x);

        Restart();
        Assert.Same(zipline.anchors[0].rb, zipline.walker.connectedBody);
        Assert.True(zipline.ziplineWalker.isKinematic);
        // The walker must be back within 0.001 of where it stood before the run.
        Assert.True(Vector3.Distance(start, zipline.ziplineWalkerT.position) < 0.001f);
    }
}
