// The start: the host's part of the game. It builds the scenes in code, loads TitleScene, plays typed
// lines at 60 frames a second and prints what the screen shows after each line.
// A line is "[N] token...": N frames (1 if left out); "Name" holds a button, "Name=v" sets an axis,
// and what the line leaves out is released.
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads input lines until the stream ends; each line first releases every action of both players,
/// then applies the values it names, runs its frame count through EngineLoop.Frame and prints one
/// status line that Screen builds from whatever components are active. The frame counter carries
/// across lines, so the printed time is the total elapsed, not the time of that line.
/// </summary>
public static class Program
{
    public static readonly string[] ReaperActions = { "MoveX", "MoveY", "Jump", "Dash", "Scythe" };
    public static readonly string[] HandActions = { "MouseX", "MouseY", "Interact" };

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("TitleScene");
        int frames = 0;
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            int count = 1;
            // On a failed parse TryParse leaves count at 0, so the else restores 1: "Jump" runs
            // one frame and "30 MoveX=1" runs thirty. A leading "0" runs no frame but still prints
            // a line.
            if (tokens.Count > 0 && int.TryParse(tokens[0], out count))
                tokens.RemoveAt(0);
            else
                count = 1;
            foreach (string action in ReaperActions.Concat(HandActions))
                Player(action).SetAction(action, 0);
            foreach (string token in tokens)
            {
                // A token with no '=' sets 1, so "Jump" presses the button and "MoveX=-0.5" sets
                // the axis; float.Parse throws on a value it cannot read.
                string[] parts = token.Split('=');
                if (!ReaperActions.Contains(parts[0]) && !HandActions.Contains(parts[0]))
                    Console.Error.WriteLine("unknown action " + parts[0]);
                else
                    Player(parts[0]).SetAction(parts[0], parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1);
            }
            for (int i = 0; i < count; i++, frames++)
            {
                // Only the first frame of a line sees a key press, and only when the line has
                // tokens, unknown ones included.
                Input.anyKeyDown = i == 0 && tokens.Count > 0;
                EngineLoop.Frame();
            }
            // The time is total frames over 60: after 90 frames it prints t=1.50.
            Console.WriteLine(Screen(frames / 60f));
        }
    }

    /// <summary>
    /// Any action not in ReaperActions goes to the hand's player.
    /// </summary>
    static Player Player(string action)
        => ReInput.players.GetPlayer(ReaperActions.Contains(action) ? Scenes.ReaperPlayer : Scenes.HandPlayer);

    static string Screen(float time)
    {
        string screen = FormattableString.Invariant($"{EngineLoop.sceneName} t={time:0.00}");
        if (EngineLoop.sceneName != "MainScene")
            return screen;
        var gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
        screen += " reaper=" + Position(UnityEngine.Object.FindObjectOfType<ReaperMovement>().transform)
            + " hand=" + Position(UnityEngine.Object.FindObjectOfType<RepairMovement>().transform);
        foreach (var toggle in UnityEngine.Object.FindObjectsOfType<ToggleBase>())
            screen += $" {toggle.name}={OnOff(toggle.IsPowered())}"
                + (toggle is BoltController bolt ? (bolt.isAttached() ? ",mounted" : ",loose") : "");
        // A BatteryFG with no sprite set prints an empty name.
        return screen + $" battery={Scenes.BatteryFG.sprite?.name} charged={(gameManager.doneBattery ? "yes" : "no")}"
            + " sequence=" + string.Join(",", UnityEngine.Object.FindObjectsOfType<SequencePuzzleLight>().Select(l => OnOff(l.IsPowered())))
            + " end=" + (Scenes.EndText.activeInHierarchy ? "shown" : "hidden");
    }

    static string OnOff(bool on) => on ? "on" : "off";

    static string Position(Transform t) => FormattableString.Invariant($"({t.position.x:0.00},{t.position.y:0.00})");
}
