/*
 * A physical switch whose power state follows its knob's side. Update compares the sign of the
 * knob's local y with the stored state and flips it through OnSwitch, which powers on or off.
 * Update then pushes the knob toward its current side every frame, so it stays there. ForceSwitch
 * and ForceDisconnect only push the knob, and the state change comes from Update.
 */
using UnityEngine;

public class SwitchController : ToggleBase
{
    [SerializeField] private float pushForce = 5;
    
    [SerializeField] private Transform knob;
    private bool switched;
    
    private Rigidbody2D knobRb;

    private void Start()
    {
        knobRb = knob.GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        // Mathf.Sign returns 1 for zero, so a knob at exactly y = 0 counts as up.
        bool knobUp = Mathf.Sign(knob.transform.localPosition.y) == 1;
        if (switched != knobUp)
        {
            OnSwitch();
        }

        int dir = switched ? 1 : -1;
        knobRb.AddForce(Vector2.up * (pushForce * dir * Time.deltaTime));
    }

    public void OnSwitch()
    {
        if (switched)
        {
            PowerOff();
        }
        else
        {
            PowerOn();
        }

        switched = !switched;
    }

    public void ForceSwitch()
    {
        int dir = switched ? -1 : 1;
        knobRb.AddForce(Vector2.up * (10 * dir), ForceMode2D.Impulse);
        Debug.Log("SwitchHit");
    }

    public override void ForceDisconnect()
    {
        // A downward impulse sends the knob down, so Update later calls OnSwitch, which powers
        // off.
        knobRb.AddForce(Vector2.down * 15, ForceMode2D.Impulse);
    }
}
