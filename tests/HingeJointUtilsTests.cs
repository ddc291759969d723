using System.Linq;
using UnityEngine;
using Xunit;

public class HingeJointUtilsTests : TestBase
{
    [Fact]
    public void JointsThatADeathSplitAreBackForTheLaunchAfterASoftRestart()
    {
        // The arrow turned all the way up: the ragdoll falls short of the finish and dies.
        ParkourJobTests.RunAndJump("parkour_1", "weapon_left", 360);
        StickmanPhysicsLimb[] limbs = StickmanPlayer.instance.physicsAnimationController.physicsController.physicsLimbs;
        Rigidbody[] connected = limbs.Select(l => l.hj.connectedBody).ToArray();
        EngineHost.Frames(200);
        Assert.Contains(limbs, l => !l.hj);

        // The next try's launch rebuilds the joints from the settings saved at the first one.
        Play.Click("restart");
        EngineHost.Frames(2);
        ParkourJobTests.RunAndJump();
        EngineHost.Frames(30);
        Assert.All(limbs, l => Assert.True(l.hj));
        Assert.Equal(connected, limbs.Select(l => l.hj.connectedBody));
    }
}
