using System;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh MainScene, played as the start plays it: actions, then frames.
/// </summary>
public abstract class Play
{
    protected static Player Reaper => ReInput.players.GetPlayer(Scenes.ReaperPlayer);
    protected static Player Hand => ReInput.players.GetPlayer(Scenes.HandPlayer);

    protected Play()
    {
        Console.SetError(TextWriter.Null);
        Scenes.Register();
        SceneManager.LoadScene("MainScene");
        foreach (string action in Program.ReaperActions)
            Reaper.SetAction(action, 0);
        foreach (string action in Program.HandActions)
            Hand.SetAction(action, 0);
        Frames(1);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineLoop.Frame();
    }

    protected static void Seconds(float seconds) => Frames((int)(seconds * 60));

    /// <summary>
    /// Holds an action for some frames, then releases it for one.
    /// </summary>
    protected static void Press(Player player, string action, int frames = 1, float value = 1)
    {
        player.SetAction(action, value);
        Frames(frames);
        player.SetAction(action, 0);
        Frames(1);
    }

    /// <summary>
    /// The Reaper's highest point over some frames.
    /// </summary>
    protected static float Peak(int frames)
    {
        float peak = float.MinValue;
        for (int i = 0; i < frames; i++)
        {
            Frames(1);
            peak = Math.Max(peak, At("Reaper").y);
        }
        return peak;
    }

    protected static T Find<T>(string name) where T : Component
        => UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);

    protected static Vector2 At(string name) => Find<Transform>(name).position;

    protected static bool Shown(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

    /// <summary>
    /// Moves the hand in a straight line with the mouse axes (50 units a second at 1).
    /// </summary>
    protected static void MoveHand(Vector2 to, int frames = 20)
    {
        Vector2 axes = (to - At("Hand")) / (frames * 50 / 60f);
        Hand.SetAction("MouseX", axes.x);
        Hand.SetAction("MouseY", axes.y);
        Frames(frames);
        Hand.SetAction("MouseX", 0);
        Hand.SetAction("MouseY", 0);
    }

    /// <summary>
    /// Grabs an item with Interact, carries it to a point, waits for it to catch up and lets go.
    /// </summary>
    protected static void Carry(string item, Vector2 to)
    {
        MoveHand(new Vector2(At("Hand").x, 4));
        MoveHand(new Vector2(At(item).x, 4));
        MoveHand(At(item));
        Hand.SetAction("Interact", 1);
        Frames(1);
        MoveHand(to, Math.Max(40, (int)(Vector2.Distance(At("Hand"), to) * 12)));
        Press(Hand, "Interact", 40);
    }

    protected static void Plug(string rope) => Carry(rope + "End", At(rope + "Slot"));

    /// <summary>
    /// Turns the mounted bolt as the hand's contact would, which the plain physics step has not.
    /// </summary>
    protected static void TurnBolt(float degreesPerSecond, float seconds)
    {
        var body = Find<Rigidbody2D>("MountedBolt");
        for (int i = 0; i < seconds * 60; i++)
        {
            body.angularVelocity = degreesPerSecond;
            Frames(1);
        }
        body.angularVelocity = 0;
    }

    protected static void WalkReaperTo(float x)
    {
        for (int i = 0; i < 600 && Math.Abs(At("Reaper").x - x) > 0.1f; i++)
        {
            Reaper.SetAction("MoveX", Math.Clamp(x - At("Reaper").x, -1, 1));
            Frames(1);
        }
        Reaper.SetAction("MoveX", 0);
        Seconds(1);
    }
}
