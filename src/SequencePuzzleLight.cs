/*
 * A puzzle light that, while not done, asks the parent SequencePuzzleController to recheck the
 * order, then shows or hides clona.
 */
using UnityEngine;

public class SequencePuzzleLight : PuzzleBase
{
    [SerializeField] private GameObject clona;

    public bool done;
    public override void ChargeToggled(bool newChargeStatus)
    {
        if (done)
            return;
        
        GetComponentInParent<SequencePuzzleController>().CheckLights();
        // clona is set from the new charge status even when the check above caused a reset.
        clona.SetActive(newChargeStatus);
    }
}
