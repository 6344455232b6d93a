/*
 * A base class for anything that feeds power to a puzzle. Awake gathers the PathController
 * children under pathContainer and registers with connectedPuzzle. Subclasses call PowerOn and
 * PowerOff, which light the paths and notify the puzzle. ForceDisconnect lets outside code make a
 * subclass cut its power.
 */
using UnityEngine;

public abstract class ToggleBase : MonoBehaviour
{
    public PuzzleBase connectedPuzzle;

    [SerializeField] private GameObject pathContainer;
    private PathController[] paths;

    private bool powered;

    public abstract void ForceDisconnect();

    private void Awake()
    {
        paths = pathContainer.GetComponentsInChildren<PathController>();
        // Both pathContainer and connectedPuzzle must be assigned before Awake runs.
        connectedPuzzle.AddToggler(this);
    }

    protected void PowerOn()
    {
        // The guard reports each power change only once, so repeated calls do not raise the
        // puzzle's charge more than once. PowerOff has the same guard.
        if (powered)
            return;
        powered = true;
        foreach (var t in paths)
        {
            t.TurnOn();
        }
        
        connectedPuzzle.ChargeAdded();
    }

    protected void PowerOff()
    {
        if (!powered)
            return;
        powered = false;
        foreach (var t in paths)
        {
            t.TurnOff();
        }
        connectedPuzzle.ChargeRemoved();
    }

    public bool IsPowered()
    {
        return powered;
    }
}
