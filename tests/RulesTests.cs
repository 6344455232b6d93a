/*
 * Pins down single game rules, one test for each, named after the class or rule it covers. Some
 * work in the scene: a ceiling added at runtime on the ground layer, jump heights measured with
 * Peak, pickup reach, and rope and bolt contact. Others drive objects directly: a Timer stepped
 * with DoUpdate and DoFixedUpdate, QuaternionUtil.SmoothDamp, and a RepairMovement.Force. The
 * battery tests call ChargeAdded and ChargeRemoved on the BatteryPuzzle.
 */
using UnityEngine;
using Xunit;

public class RulesTests : Play
{
    [Fact]
    public void MyPhysics_CeilingStopsTheRise()
    {
        // A 4 by 1 box centred at y 3.5 puts its underside at y 3.
        var ceiling = new GameObject("Ceiling") { layer = Scenes.GroundLayer };
        ceiling.transform.position = new Vector3(0, 3.5f, 0);
        ceiling.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        // The rise stops at the ceiling and the fall starts at once.
        Reaper.SetAction("Jump", 1);
        // Jump is held from the first frame, yet the highest point is 2, one unit above the floor,
        // and 24 frames later the Reaper is back at 1.
        Assert.Equal(2, Peak(24), 2);
        Assert.Equal(1, At("Reaper").y, 2);
    }

    [Fact]
    public void JumpRules_CutJumpOneAirJumpAndCoyoteTime()
    {
        // A one-frame tap gives a short jump, 2.7 to 3.2 above the floor.
        Press(Reaper, "Jump");
        Assert.InRange(Peak(60) - 1, 2.7f, 3.2f);

        // One held jump followed by two taps in the air is expected to reach only 4.3 to 5.2 above
        // the floor, since one air jump is allowed.
        Press(Reaper, "Jump", 18);
        Press(Reaper, "Jump");
        Frames(6);
        Press(Reaper, "Jump");
        Assert.InRange(Peak(30) - 1, 4.3f, 5.2f);
        Seconds(1);

        // Just after dropping through the platform, a jump is still a full ground jump.
        WalkReaperTo(-4);
        Press(Reaper, "Jump", 10);
        Seconds(1);
        // Two frames of MoveY down drop it off the platform at 3.75; Jump held right after must
        // still rise more than 3 above it, as a ground jump would.
        Press(Reaper, "MoveY", 2, -1);
        Reaper.SetAction("Jump", 1);
        Assert.True(Peak(30) > 3.75f + 3);
    }

    [Fact]
    public void Timer_StartsDoneOnlyWhenNotReadyAndRunsToItsDuration()
    {
        // A timer made with false is done at once.
        Assert.True(new Timer(1, false).IsDone());
        var timer = new Timer(0.1f);
        // Five updates fall short of the 0.1 second duration, and ten reach it.
        for (int i = 0; i < 5; i++)
            timer.DoUpdate();
        Assert.False(timer.IsDone());
        for (int i = 0; i < 5; i++)
            timer.DoUpdate();
        Assert.True(timer.IsDone());

        // Extend reopens a finished timer, Finish ends it at once, and Reset starts it over with a
        // new duration.
        timer.Extend(0.5f);
        Assert.False(timer.IsDone());
        timer.Finish();
        Assert.True(timer.IsDone());
        timer.Reset(0.05f);
        Assert.False(timer.IsDone());
        // Three fixed updates are expected to cover the 0.05 second reset.
        for (int i = 0; i < 3; i++)
            timer.DoFixedUpdate();
        Assert.True(timer.IsDone());
    }

    [Fact]
    public void QuaternionSmoothDamp_TakesTheShortWayToANegatedTarget()
    {
        Quaternion target = Quaternion.Euler(new Vector3(0, 0, 20));
        // Negating every component gives the same 20 degree rotation, since q and -q stand for one
        // rotation.
        var negated = new Quaternion(-target.x, -target.y, -target.z, -target.w);
        Quaternion rotation = Quaternion.identity, deriv = default;
        for (int i = 0; i < 60; i++)
        {
            // Each step must stay between 0 and 21 degrees, so the damping never swings the long
            // way round toward 360.
            rotation = QuaternionUtil.SmoothDamp(rotation, negated, ref deriv, 0.05f);
            Assert.InRange(rotation.eulerAngles.z, 0, 21);
        }
        Assert.Equal(20, rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void RepairForce_CarriesOnFirstThenDiesAway()
    {
        var force = new RepairMovement.Force(new Vector2(10, 0), 5);
        force.UpdateForce();
        // After one update the force has grown past its starting 10, and it is not yet due for
        // deletion.
        Assert.True(force.force.x > 10);
        Assert.False(force.ShouldDelete());
        // 1500 updates let it die away until ShouldDelete is true.
        for (int i = 0; i < 1500; i++)
            force.UpdateForce();
        Assert.True(force.ShouldDelete());
    }

    [Fact]
    public void Pickup_NeedsReachSkipsPluggedEndsAndDropsWhatIsLeftBehind()
    {
        // Interact is held from (4.5, 5), out of reach of the bolt, so the bolt stays where it
        // lies at (4.5, 3.5).
        MoveHand(new Vector2(4.5f, 5));
        Hand.SetAction("Interact", 1);
        MoveHand(new Vector2(2, 5));
        Press(Hand, "Interact", 0);
        Assert.Equal(new Vector2(4.5f, 3.5f), At("Bolt"));

        // A plugged rope end is skipped by the pickup and stays in its slot.
        Plug("RopeA");
        Hand.SetAction("Interact", 1);
        MoveHand(new Vector2(3, 3));
        Press(Hand, "Interact", 0);
        Assert.Equal(At("RopeASlot"), At("RopeAEnd"));

        MoveHand(At("Bolt"));
        Hand.SetAction("Interact", 1);
        Frames(1);
        // A four-frame move is too fast for the carried bolt, which is left more than 2 units
        // behind and dropped.
        MoveHand(new Vector2(0, 4), 4);
        Seconds(1);
        Assert.True(Vector2.Distance(At("Hand"), At("Bolt")) > 2);
    }

    [Fact]
    public void Rope_PlugsOnlyNearItsSlotAndIsHitOnlyWhenPluggedAndInRange()
    {
        var rope = Find<RopeController>("RopeA");
        // Set down 0.4 to the side of its slot, the end is too far away to plug in.
        Carry("RopeAEnd", At("RopeASlot") + new Vector2(0.4f, 0));
        Assert.False(rope.IsPowered());
        Vector2 end = At("RopeAEnd");
        // A hit on an unplugged end leaves it where it is.
        rope.TryHitRope(end, 1);
        Frames(10);
        Assert.True(Vector2.Distance(end, At("RopeAEnd")) < 0.01f);

        Plug("RopeA");
        // A hit from x 20 is out of range and leaves the plugged rope powered.
        rope.TryHitRope(new Vector2(20, 1), 1);
        Assert.True(rope.IsPowered());
    }

    [Fact]
    public void Bolt_FastBackwardSpinFromMidTurnBreaksItLoose()
    {
        var slot = Find<BoltController>("BoltSlot");
        Carry("Bolt", At("BoltSlot"));
        // Three frames at 900 degrees a second turn the bolt 45 degrees, leaving it mid-turn.
        TurnBolt(900, 0.05f);
        // A backward spin of 4000 degrees a second is expected to break it loose within two
        // frames.
        Find<Rigidbody2D>("MountedBolt").angularVelocity = -4000;
        Frames(2);
        Assert.False(slot.isAttached());
    }

    [Fact]
    public void PuzzleBase_ReactsOnlyWhenTheCountGoesZeroToOneAndOneToZero()
    {
        var battery = Find<BatteryPuzzle>("Battery");
        var light = Find<UnityEngine.Experimental.Rendering.Universal.Light2D>("BatteryLight");
        // Two charges in and one out leave the count at 1, so the light stays on; only the last
        // removal, from 1 to 0, turns it off.
        battery.ChargeAdded();
        battery.ChargeAdded();
        battery.ChargeRemoved();
        Assert.True(light.enabled);
        battery.ChargeRemoved();
        Assert.False(light.enabled);
    }

    [Fact]
    public void Battery_NeverDrainsBelowZeroAndHoldsChargeAboveTheBuffer()
    {
        var battery = Find<BatteryPuzzle>("Battery");
        var doneBattery = (System.Func<bool>)(() => Object.FindObjectOfType<GameManager>().doneBattery);
        // Ten seconds with no charge must not take the battery below empty, so one charge for 23
        // seconds still reaches the first sprite.
        Seconds(10);
        battery.ChargeAdded();
        Seconds(23);
        Assert.Equal("battery1", Find<SpriteRenderer>("BatteryFG").sprite.name);

        // Three charges in all fill it within 35 seconds; after all three are removed, doneBattery
        // must still hold 35 seconds later.
        battery.ChargeAdded();
        battery.ChargeAdded();
        Seconds(35);
        Assert.True(doneBattery());
        for (int i = 0; i < 3; i++)
            battery.ChargeRemoved();
        Seconds(35);
        Assert.True(doneBattery());
    }
}
