/*
 * Counts the active charges feeding a puzzle and calls ChargeToggled only when the count rises to
 * one or falls to zero, so subclasses react to power changing on or off. It also keeps the toggles
 * registered through AddToggler, so DisconnectAll can force each of them to disconnect.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleBase : MonoBehaviour
{
    [HideInInspector] public int numberOfCharges;

    List<ToggleBase> connectedTo = new List<ToggleBase>();

    public virtual void ChargeAdded()
    {
        numberOfCharges++;
        if(numberOfCharges == 1)
            ChargeToggled(true);
    }

    public virtual void ChargeRemoved()
    {
        numberOfCharges--;
        if(numberOfCharges == 0)
            ChargeToggled(false);
    }

    public bool IsPowered() => numberOfCharges>0;

    public virtual void ChargeToggled(bool newChargeStatus) {}

    public void DisconnectAll() {
        foreach(ToggleBase toggle in connectedTo) {
            toggle.ForceDisconnect();
        }
    }

    public void AddToggler(ToggleBase toggle) {
        connectedTo.Add(toggle);
    }
}
