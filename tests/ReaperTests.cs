/*
 * Checks the Reaper's running, jumping, wall sliding, dashing and one-way platforms, and what its
 * scythe does to the switch, the hand and a loose bolt. Each test sets Rewired actions on the
 * Reaper player and steps frames through the Play helpers, at 60 frames a second. It then compares
 * positions read with At against expected numbers. One test reloads TitleScene and drives the
 * static Input.anyKeyDown flag, and another checks QuaternionUtil on its own, without the scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ReaperTests : Play
{
    [Fact]
    public void AnyKeyOnTheTitleLoadsMainScene()
    {
        // Loads over the MainScene set up by Play's constructor, so the later ReaperMovement check
        // shows that MainScene was loaded again by the key press.
        SceneManager.LoadScene("TitleScene");
        Frames(1);
        Assert.Equal("TitleScene", EngineLoop.sceneName);
        // anyKeyDown is static, so it is cleared right after the frame to keep it from carrying
        // into later frames or tests.
        Input.anyKeyDown = true;
        Frames(1);
        Input.anyKeyDown = false;
        Assert.Equal("MainScene", EngineLoop.sceneName);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ReaperMovement>());
    }

    [Fact]
    public void ReaperRunsJumpsFacesItsWayAndIsStoppedByFloorAndWall()
    {
        var animator = Find<Animator>("ReaperSprite");
        Reaper.SetAction("MoveX", 1);
        Frames(30);
        Assert.InRange(At("Reaper").x, 1.5f, 2.5f);
        Assert.True(animator.GetFloat("velocityX") > 0.9f);
        Assert.True(animator.GetBool("grounded"));
        // Facing right shows as a localScale.x of -1, with the ScythePoint ahead of the Reaper on
        // the right.
        Assert.Equal(-1, Find<Transform>("Reaper").localScale.x);
        Assert.True(At("ScythePoint").x > At("Reaper").x);

        // Two more seconds of running bring the Reaper up against a wall that holds it at x 7.5.
        Seconds(2);
        Assert.Equal(7.5f, At("Reaper").x, 2);
        Reaper.SetAction("MoveX", -1);
        // Ten frames of MoveX -1 are enough to flip the facing to a scale of 1.
        Frames(10);
        Reaper.SetAction("MoveX", 0);
        Assert.Equal(1, Find<Transform>("Reaper").localScale.x);
        Assert.True(At("ScythePoint").x < At("Reaper").x);

        // Jump held for 10 frames lifts the Reaper above y 3; a second later it is back on the
        // floor, where its y is 1.
        Press(Reaper, "Jump", 10);
        Assert.True(animator.GetFloat("velocityY") > 0);
        Assert.False(animator.GetBool("grounded"));
        Assert.True(At("Reaper").y > 3);
        Seconds(1);
        Assert.Equal(1, At("Reaper").y, 3);
    }

    [Fact]
    public void FallingAgainstAWallSlidesAndJumpPushesAway()
    {
        Reaper.SetAction("MoveX", 1);
        Seconds(2.5f);
        // After 2.5 seconds of running right the Reaper is at the wall, and the long jump leaves
        // it falling while still pressed against it.
        Press(Reaper, "Jump", 40);
        float before = At("Reaper").y;
        Frames(1);
        // Capped at wallSlideMaxSpeed before that frame's gravity is added.
        float fall = (before - At("Reaper").y) * 60;
        // One frame's drop times 60 gives a speed in units a second; the allowance of 50/60 above
        // 3 is one frame of gravity at 50 units a second squared, about 0.83.
        Assert.InRange(fall, 3, 3 + 50 / 60f + 0.01f);

        Reaper.SetAction("MoveX", 0);
        // With MoveX released, a jump off the wall carries the Reaper left of x 7 and above the
        // height where it was sliding.
        Press(Reaper, "Jump", 10);
        Assert.True(At("Reaper").x < 7);
        Assert.True(At("Reaper").y > before);
    }

    [Fact]
    public void DashBurstsLevelAlongTheFacingAndWaitsForTheLastToDecay()
    {
        // A single frame of MoveX -1 turns the Reaper to face left, so the dash goes left.
        Press(Reaper, "MoveX", 1, -1);
        float startX = At("Reaper").x;
        // Dash held 29 frames plus the release frame, about half a second, must cover more than 5
        // units while y stays near the floor.
        Press(Reaper, "Dash", 29);
        float firstHalf = startX - At("Reaper").x;
        Assert.True(firstHalf > 5);
        Assert.InRange(At("Reaper").y, 1, 1.6f);

        // Pressed again mid-dash: no fresh burst, so the dash goes on slowing.
        float x = At("Reaper").x;
        Press(Reaper, "Dash", 29);
        Assert.True(x - At("Reaper").x < firstHalf / 2);

        // Three seconds later the earlier dash has decayed, and a new press bursts again past 5
        // units.
        Seconds(3);
        x = At("Reaper").x;
        Press(Reaper, "Dash", 29);
        Assert.True(x - At("Reaper").x > 5);
    }

    [Fact]
    public void JumpThroughIsPassedFromBelowLandedOnAndDroppedThrough()
    {
        // At x -4 the Reaper is below a one-way platform; the jump passes up through it and lands
        // on top at y 3.75.
        WalkReaperTo(-4);
        Press(Reaper, "Jump", 10);
        Seconds(1);
        Assert.Equal(3.75f, At("Reaper").y, 2);

        // Holding MoveY down for 30 frames drops it back through to the floor at y 1.
        Press(Reaper, "MoveY", 30, -1);
        Seconds(1);
        Assert.Equal(1, At("Reaper").y, 2);
    }

    [Fact]
    public void ScytheFollowsItsPointWithLag()
    {
        // The scythe starts facing right, matching the Reaper's starting scale of -1.
        Assert.Equal(-1, Find<Transform>("Scythe").localScale.x);
        // One frame of turning left leaves the scythe behind its point in both position and angle.
        Press(Reaper, "MoveX", 1, -1);
        Assert.True(Vector2.Distance(At("Scythe"), At("ScythePoint")) > 0.1f);
        Assert.True(Math.Abs(Find<Transform>("Scythe").eulerAngles.z - Find<Transform>("ScythePoint").eulerAngles.z) > 5);

        // A second later it has caught up in position, in angle to the nearest degree, and in
        // facing.
        Seconds(1);
        Assert.True(Vector2.Distance(At("Scythe"), At("ScythePoint")) < 0.01f);
        Assert.Equal(Find<Transform>("ScythePoint").eulerAngles.z, Find<Transform>("Scythe").eulerAngles.z, 0);
        Assert.Equal(Find<Transform>("ScythePoint").localScale.x, Find<Transform>("Scythe").localScale.x);
    }

    [Fact]
    public void QuaternionUtilTurnsAngularVelocityIntoRotationAndBack()
    {
        Quaternion tilted = Quaternion.Euler(new Vector3(0, 0, 40));
        // A quarter turn a second about z, in radians a second.
        var spin = new Vector3(0, 0, MathF.PI / 2);
        Vector3 back = QuaternionUtil.DerivToAngVel(tilted, QuaternionUtil.AngVelToDeriv(tilted, spin));
        Assert.Equal(spin.z, back.z, 4);

        Quaternion turned = Quaternion.identity;
        // 100 steps of 0.01 seconds at π/2 radians a second integrate one second, a 90 degree
        // turn.
        for (int i = 0; i < 100; i++)
            turned = QuaternionUtil.IntegrateRotation(turned, spin, 0.01f);
        Assert.Equal(90, turned.eulerAngles.z, 0);
    }

    [Fact]
    public void ScytheFlipsTheSwitchOncePerCooldown()
    {
        var switchToggle = Find<SwitchController>("Switch");
        // From x -2 the Reaper's swing reaches the switch.
        WalkReaperTo(-2);
        Press(Reaper, "Scythe");
        Frames(10);
        Assert.True(switchToggle.IsPowered());

        // Each Press takes two frames, so this swing comes about 12 frames after the first and is
        // expected to be ignored by the cooldown.
        Press(Reaper, "Scythe");
        Frames(20);
        Assert.True(switchToggle.IsPowered());

        Frames(20);
        // This swing comes about 54 frames after the first, past the cooldown, so it flips the
        // switch back off.
        Press(Reaper, "Scythe");
        Frames(20);
        Assert.False(switchToggle.IsPowered());
    }

    [Fact]
    public void ScytheKnocksTheHandBackAndPushesALooseBolt()
    {
        // The bolt is set down near x 6 with the hand over it, and the Reaper stops at 5.3, so one
        // swing reaches both.
        Carry("Bolt", new Vector2(6, 0.5f));
        Vector2 bolt = At("Bolt"), hand = At("Hand");
        WalkReaperTo(5.3f);
        Press(Reaper, "Scythe");
        Frames(30);
        Assert.True(At("Bolt").x > bolt.x + 0.05f);
        Assert.True(At("Hand").x > hand.x + 0.2f);
    }
}
