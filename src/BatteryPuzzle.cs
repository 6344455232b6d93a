/*
 * Simulates a battery that fills while PuzzleBase counts active charges and drains when it counts
 * none. Each frame, Update moves the charge and reports crossings of the full threshold to
 * GameManager.doneBattery. It then redraws the meter sprite and the light bar through
 * UpdatePowerlevel.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Experimental.Rendering.Universal;

public class BatteryPuzzle : PuzzleBase
{
    [SerializeField] float chargePerSecondPerPower = 2.0f;
    [SerializeField] float chargeDecay = 2.0f;
    [SerializeField] float timeToFullCharge = 30.0f;
    [SerializeField] int numberOfSlots = 3;
    [SerializeField] float chargeBuffer = 1.2f;

    [FormerlySerializedAs("batteryBG")] [SerializeField] SpriteRenderer batteryFG;
    [SerializeField] GameObject clona;
    [SerializeField] Sprite[] batteryChargeLevel;
    [SerializeField] Light2D batteryLight;
    [SerializeField] Light2D batteryLight2;

    float batteryScaleStart;

    float totalChargeRequired;
    float currentCharge;
    bool charged;
    // Start is called before the first frame update
    void Start()
    {
        // With the defaults this is 30 * 3 * 2 = 180, so three charges at 2 per second each fill
        // the battery in 30 seconds.
        totalChargeRequired 
            = timeToFullCharge 
            * numberOfSlots 
            * chargePerSecondPerPower;
    }

    // Update is called once per frame
    void Update()
    {
        if(numberOfCharges == 0)
        {
            // Decay stops above the buffered limit, which is 180 * 1.2 = 216 by default, so a
            // battery charged past it holds its charge; charging itself has no ceiling.
            if(currentCharge <= totalChargeRequired * chargeBuffer)
                currentCharge -= chargeDecay * Time.deltaTime;

            currentCharge = Mathf.Max(0, currentCharge);
        }
        else
        {
            currentCharge 
                += chargePerSecondPerPower
                * numberOfCharges
                * Time.deltaTime;
        }

        // The two states are tested separately so doneBattery is written only when the threshold
        // is crossed, not every frame.
        if(!charged && currentCharge >= totalChargeRequired) {
            BatteryCharged();
        }
        if(charged && currentCharge <= totalChargeRequired) {
            BatteryDischarged();
        }

        UpdatePowerlevel();
    }

    void BatteryCharged() {
        charged = true;
        FindObjectOfType<GameManager>().doneBattery = true;
    }

    void BatteryDischarged() {
        charged = false;
        FindObjectOfType<GameManager>().doneBattery = false;
    }
    
    public void UpdatePowerlevel()
    {
        // The charge fraction picks a sprite: with 4 sprites and a charge of 90 of 180, 0.5 * 4 =
        // 2; a full battery gives 4, which the next line clamps to 3.
        int index 
            = (int)(
                Mathf.Clamp01(currentCharge / totalChargeRequired) 
                * batteryChargeLevel.Length);

        index = System.Math.Min(index, batteryChargeLevel.Length - 1);

        batteryFG.sprite = batteryChargeLevel[index];

        Vector3 len = batteryLight.transform.parent.localScale;
        // Each sprite level adds an equal share of the light bar, which is 7 long at full charge.
        len.x = (index + 1) * (7f / batteryChargeLevel.Length);
        batteryLight.transform.parent.localScale = len;
    }

    /// <summary>
    /// PuzzleBase calls this only when its charge count rises to 1 or falls to 0.
    /// </summary>
    public override void ChargeToggled(bool newState) {
        batteryLight.enabled = newState;
        batteryLight2.enabled = newState;
    }
}
