/*
 * Checks whether the lights are powered as an unbroken run from the first light. Once an unpowered
 * light is found, any later powered light disconnects every light. When all are powered, each
 * light is marked done and the GameManager's doneSequence flag is set.
 */
using UnityEngine;

public class SequencePuzzleController : MonoBehaviour
{
    [SerializeField] private SequencePuzzleLight[] lights;

    public void CheckLights()
    {
        bool foundOne = false;
        for (int i = 0; i < lights.Length; i++)
        {
            // Example: for lights on, on, off, on, the fourth light triggers a reset. On, on, off,
            // off passes without a reset but is not done yet.
            if (lights[i].IsPowered() && foundOne)
            {
                ResetLights();
            }
                
            
            if (!lights[i].IsPowered() && !foundOne)
            {
                foundOne = true;
            }
        }

        if (!foundOne)
        {
            PuzzleDone();
        }
    }

    private void PuzzleDone()
    {
        foreach (var l in lights)
        {
            l.done = true;
        }
        FindObjectOfType<GameManager>().doneSequence = true;
    }

    private void ResetLights()
    {
        foreach (var l in lights)
        {
            l.DisconnectAll();
        }
    }
}
