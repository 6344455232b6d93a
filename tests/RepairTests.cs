/*
 * Tests the hand player: its mouse-driven movement and knockback, how it carries and drops items,
 * and the rope, bolt and switch it plugs, mounts or toggles. Movement goes through MoveHand, which
 * turns a target point into mouse axis values at 50 units a second. Grabbing is done by holding
 * Interact. Some steps call components directly, such as AddForce, ForceSwitch and
 * ForceDisconnect, and the scythe checks walk the Reaper into reach first.
 */
using UnityEngine;
using Xunit;

public class RepairTests : Play
{
    [Fact]
    public void HandFollowsTheMouseStopsAtWallsAndKnockbackDiesAway()
    {
        MoveHand(new Vector2(2, 3));
        Assert.Equal(2, At("Hand").x, 2);
        Assert.Equal(3, At("Hand").y, 2);
        // Full MouseY down for 30 frames would cover 25 units, so the hand ends stopped at its
        // floor limit of y 0.25.
        Press(Hand, "MouseY", 30, -1);
        Assert.Equal(0.25f, At("Hand").y, 2);

        // A push of 10 to the left carries the hand past x 1 within a second.
        Find<RepairMovement>("Hand").AddForce(new Vector2(-10, 0));
        Seconds(1);
        Assert.True(At("Hand").x < 1);
        // After 25 more seconds the push has died away, and x no longer changes from one second to
        // the next.
        Seconds(25);
        float x = At("Hand").x;
        Seconds(1);
        Assert.Equal(x, At("Hand").x);
    }

    [Fact]
    public void CarriedItemLagsBehindTheHandAndStaysWhereItIsDropped()
    {
        MoveHand(At("Bolt"));
        Hand.SetAction("Interact", 1);
        Frames(1);
        MoveHand(new Vector2(2.5f, 3.5f), 30);
        float lag = Vector2.Distance(At("Hand"), At("Bolt"));
        // Carried over 30 frames, the bolt trails the hand by 0.1 to 2 units, then closes to
        // within 0.01 during the next second.
        Assert.InRange(lag, 0.1f, 2);
        Seconds(1);
        Assert.True(Vector2.Distance(At("Hand"), At("Bolt")) < 0.01f);

        // A zero-frame Press sets Interact to 0 and runs one frame, which lets go of the bolt.
        Press(Hand, "Interact", 0);
        MoveHand(new Vector2(0, 3.5f));
        Assert.Equal(2.5f, At("Bolt").x, 2);
        // Dropped at x 2.5, away from the slot, the bolt leaves the slot empty.
        Assert.False(Find<BoltController>("BoltSlot").isAttached());
    }

    [Fact]
    public void RopeHangsIsDrawnPlugsInAndIsKnockedLooseByTheScythe()
    {
        var line = Find<LineRenderer>("RopeA");
        // The rope is drawn with 12 points, from y 4 at the top to about 1.5 at the hanging end.
        Assert.Equal(12, line.positionCount);
        Assert.Equal(4, line.GetPosition(0).y, 3);
        Assert.Equal(1.5f, line.GetPosition(11).y, 1);

        Plug("RopeA");
        Assert.True(Find<RopeController>("RopeA").IsPowered());
        Assert.Equal(At("RopeASlot"), At("RopeAEnd"));
        Frames(1);
        // One frame after plugging, the drawn last point has moved to the slot, at x 5.
        Assert.Equal(5, line.GetPosition(11).x, 1);

        // From x 4.2 the Reaper's swing reaches the plugged end.
        WalkReaperTo(4.2f);
        Press(Reaper, "Scythe");
        Frames(10);
        Assert.False(Find<RopeController>("RopeA").IsPowered());
        Assert.True(Find<Rigidbody2D>("RopeAEnd").simulated);
        // The kick pops the end upward, no harder than deattachForce.
        Vector2 kick = At("RopeAEnd") - At("RopeASlot");
        Assert.True(kick.y >= 0 && kick.magnitude < 0.7f);
    }

    [Fact]
    public void BoltMountsTurnsOnTurnsOffAndBreaksLoose()
    {
        var slot = Find<BoltController>("BoltSlot");
        Carry("Bolt", At("BoltSlot"));
        Assert.True(slot.isAttached());
        Assert.False(Shown("Bolt"));

        // 900 degrees a second for 2.2 seconds is 1980 degrees, five and a half turns, enough to
        // power the slot; the same turn backward unpowers it and keeps it mounted.
        TurnBolt(900, 2.2f);
        Assert.True(slot.IsPowered());
        TurnBolt(-900, 2.2f);
        Assert.False(slot.IsPowered());
        Assert.True(slot.isAttached());

        // A swing from x 5.8 knocks the bolt out of its mount with a small upward kick.
        WalkReaperTo(5.8f);
        Press(Reaper, "Scythe");
        Frames(5);
        Assert.False(slot.isAttached());
        Vector2 kick = At("Bolt") - At("BoltSlot");
        Assert.True(kick.y >= 0 && kick.magnitude < 1);
    }

    [Fact]
    public void SwitchTogglesWhenItsKnobCrossesTheCentre()
    {
        var switchToggle = Find<SwitchController>("Switch");
        switchToggle.ForceSwitch();
        Frames(30);
        Assert.True(switchToggle.IsPowered());
        // A knob local y above zero goes with the powered state, and below zero with the unpowered
        // one.
        Assert.True(Find<Transform>("Knob").localPosition.y > 0);

        switchToggle.ForceDisconnect();
        Frames(30);
        Assert.False(switchToggle.IsPowered());
        Assert.True(Find<Transform>("Knob").localPosition.y < 0);
    }
}
