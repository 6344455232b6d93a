/*
 * Lights a sprite path: Start fits the attached Light2D's four-point shape to the sprite's size.
 * TurnOn and TurnOff switch the sprite tint between two colours and enable or disable the light.
 */
using UnityEngine;

public class PathController : MonoBehaviour
{
    public Color normalColour;
    public Color onColour;

    private MaterialPropertyBlock _propBlock;
    private UnityEngine.Experimental.Rendering.Universal.Light2D light;
    private SpriteRenderer sr;
    // Start is called before the first frame update
    void Start()
    {
        _propBlock = new MaterialPropertyBlock();
        sr = GetComponent<SpriteRenderer>();
        light = GetComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>();

        Vector2 wh = sr.size;
        // Corners go bottom-left, bottom-right, top-right, top-left around the centre; a 4 by 1
        // sprite spans (-2, -0.5) to (2, 0.5).
        light.shapePath[3] = new Vector2(-wh.x/2f, wh.y/2);
        light.shapePath[1] = new Vector2(wh.x/2f, -wh.y/2);
        light.shapePath[2] = new Vector2(wh.x/2f, wh.y/2);
        light.shapePath[0] = new Vector2(-wh.x/2f, -wh.y/2);
    }

    public void TurnOn() {
        SetColour(onColour);
        light.enabled = true;
    }

    public void TurnOff() {
        SetColour(normalColour);
        light.enabled = false;
    }

    void SetColour(Color colour) 
    {
        sr.color = colour;
    }
}
