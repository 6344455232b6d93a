/*
 * Holds the Rewired player id that the reaper scripts read input from.
 */
using UnityEngine;

public class ReaperConts : MonoBehaviour
{
    public int rewiredPlayerId;
}
