/*
 * Drives the power puzzles of MainScene through the Play helpers and checks what they switch on,
 * including the GameManager's doneBattery and doneSequence flags. Each test starts from the fresh
 * scene loaded by Play's constructor. It powers a source either by calling the switch directly or
 * by plugging a rope with the hand, then advances time with Frames and Seconds and reads back
 * lights, sprites, charge counts and the manager's flags. The order of power matters: the sequence
 * test expects RopeB to be rejected while the switch is off and accepted once it is on.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;

public class PowerTests : Play
{
    /// <summary>
    /// Looked up on each access rather than cached, so every read finds the GameManager of the
    /// scene loaded for the current test.
    /// </summary>
    static GameManager Manager => Object.FindObjectOfType<GameManager>();

    [Fact]
    public void PoweredToggleLightsItsPathsAndCountsOnItsPuzzle()
    {
        var switchToggle = Find<SwitchController>("Switch");
        var path = Find<PathController>("SwitchPath");
        var light = Find<SequencePuzzleLight>("SequenceLight1");

        // OnSwitch is called directly with no frame run, so the path colour, its Light2D and the
        // light's charge count are expected to change within the call itself.
        switchToggle.OnSwitch();
        Assert.Equal(path.onColour, Find<SpriteRenderer>("SwitchPath").color);
        Assert.True(Find<Light2D>("SwitchPath").enabled);
        Assert.Equal(1, light.numberOfCharges);

        // A second call turns it back off, and the charge count returns to 0.
        switchToggle.OnSwitch();
        Assert.Equal(path.normalColour, Find<SpriteRenderer>("SwitchPath").color);
        Assert.False(Find<Light2D>("SwitchPath").enabled);
        Assert.Equal(0, light.numberOfCharges);
    }

    [Fact]
    public void BatteryChargesToFullAndDrainsBackWithoutPower()
    {
        var batterySprite = Find<SpriteRenderer>("BatteryFG");
        Plug("RopeA");
        Assert.True(Find<Light2D>("BatteryLight").enabled && Find<Light2D>("BatteryLight2").enabled);
        // Seconds(30) runs 1800 frames; at that point the battery is expected part charged, on the
        // first sprite with a light bar 3.5 wide, and not yet done.
        Seconds(30);
        Assert.Equal("battery1", batterySprite.sprite.name);
        Assert.Equal(3.5f, Find<Transform>("LightBar").localScale.x);
        Assert.False(Manager.doneBattery);

        // Another 62 seconds, about 92 since the plug, reach the last sprite and set doneBattery.
        Seconds(62);
        Assert.Equal("battery3", batterySprite.sprite.name);
        Assert.True(Manager.doneBattery);

        // ForceDisconnect removes power at once, and five seconds of draining are enough to clear
        // doneBattery again.
        Find<RopeController>("RopeA").ForceDisconnect();
        Assert.False(Find<Light2D>("BatteryLight").enabled);
        Seconds(5);
        Assert.False(Manager.doneBattery);
    }

    [Fact]
    public void SequenceResetsOutOfOrderAndIsSolvedInOrder()
    {
        // RopeB feeds the second sequence light, so plugging it while the first is still unlit is
        // out of order and leaves it unpowered.
        Plug("RopeB");
        Assert.False(Find<RopeController>("RopeB").IsPowered());
        Assert.False(Find<SequencePuzzleLight>("SequenceLight2").IsPowered());
        // The reset knocks the rope out of its slot, free to be plugged again.
        Assert.False(Find<RopeController>("RopeB").attached);

        // The reset pushed the knob far down, and nothing here limits its travel, so it may take
        // a few hits to cross.
        for (int i = 0; i < 4 && !Find<SwitchController>("Switch").IsPowered(); i++)
        {
            Find<SwitchController>("Switch").ForceSwitch();
            Frames(30);
        }
        Assert.True(Find<SequencePuzzleLight>("SequenceLight1").IsPowered());
        Assert.False(Manager.doneSequence);
        // Plugged again after the switch has lit the first light, RopeB completes the sequence in
        // order and sets doneSequence.
        Plug("RopeB");
        Assert.True(Find<SequencePuzzleLight>("SequenceLight2").IsPowered());
        Assert.True(Manager.doneSequence);

        // Solved lights no longer react.
        Find<RopeController>("RopeB").ForceDisconnect();
        // Clona2 is expected to stay shown even after RopeB is pulled out.
        Assert.True(Shown("Clona2"));
    }

    [Fact]
    public void EndTextShowsOnlyWhenBothPuzzlesAreSolved()
    {
        // Powers both puzzles in sequence order: the switch first, then RopeB, then RopeA for the
        // battery.
        Find<SwitchController>("Switch").ForceSwitch();
        Frames(30);
        Plug("RopeB");
        Plug("RopeA");
        // After 60 seconds the sequence is done but the battery is not full, so EndText must still
        // be hidden.
        Seconds(60);
        Assert.True(Manager.doneSequence);
        Assert.False(Shown("EndText"));
        // 32 more seconds make about 92 since RopeA was plugged, the time the battery test needs
        // to fill it, and only then does EndText appear.
        Seconds(32);
        Assert.True(Shown("EndText"));
    }
}
