// The host's part: TitleScene and MainScene as a designer would lay them out in the Unity editor,
// built in code since engine scenes are not written.
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

/// <summary>
/// Register puts one builder delegate per scene name into EngineLoop.scenes. BuildMainScene makes
/// every object through Make and attaches components with Add, which writes their fields by name
/// through EngineLoop.Set. Box, Light, Paths and Rope build the shapes that repeat. Beyond those
/// delegates, the only state shared outside is BatteryFG and EndText, which BuildMainScene fills
/// and Program reads when it prints MainScene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer numbers are used as bit positions in masks: GroundLayer gives 1 &lt;&lt; 8 = 256 and
    /// ItemsLayer gives 1 &lt;&lt; 9 = 512.
    /// </summary>
    public const int GroundLayer = 8, ItemsLayer = 9;
    /// <summary>
    /// These are Rewired player ids; Program sends Reaper actions to player 0 and hand actions to
    /// player 2.
    /// </summary>
    public const int ReaperPlayer = 0, HandPlayer = 2;

    public static SpriteRenderer BatteryFG;
    public static GameObject EndText;

    public static void Register()
    {
        EngineLoop.scenes["TitleScene"] = () => new GameObject("StartManager").AddComponent<StartManager>();
        EngineLoop.scenes["MainScene"] = BuildMainScene;
    }

    public static void BuildMainScene()
    {
        LayerMask ground = 1 << GroundLayer;
        // The ground is 2 tall and centred at y = -1, so its top is y = 0; the Reaper below is 2
        // tall at y = 1, so it starts exactly on that surface.
        Box(Make("Ground", 0, -1), 200, 2, GroundLayer);
        Box(Make("Wall", 8.5f, 5), 1, 10, GroundLayer);
        // It spans x from -5.5 to -2.5, with its top at 2.75.
        Box(Make("Platform", -4, 2.5f), 3, 0.5f, GroundLayer, "JumpThrough");

        var reaper = Make("Reaper", 0, 1);
        Box(reaper, 1, 2);
        Add<MyPhysics>(reaper, ("collisionMask", ground));
        Add<ReaperConts>(reaper, ("rewiredPlayerId", ReaperPlayer));
        Make("ReaperSprite", 0, 0, reaper.transform).AddComponent<Animator>();
        // The art faces left, so the scythe point is on the left until the Reaper flips.
        var scythePoint = Make("ScythePoint", -0.6f, 0.2f, reaper.transform);
        scythePoint.transform.eulerAngles = new Vector3(0, 0, 30);
        Add<ReaperMovement>(reaper, ("scythe", scythePoint.transform), ("wallJump", new Vector2(8, 15)));
        reaper.AddComponent<ReaperInteraction>();
        // The Scythe is a root object, not a child of the Reaper; it gets the scythe point's
        // transform through its pos field.
        Add<ScytheAlighn>(Make("Scythe", 0.6f, 1.2f), ("pos", scythePoint.transform));

        var hand = Make("Hand", 0, 4);
        Box(hand, 0.5f, 0.5f, 0, "Player");
        Add<MyPhysics>(hand, ("collisionMask", ground));
        Add<RepairMovement>(hand, ("rewiredPlayerId", HandPlayer));
        // The pickup mask covers only ItemsLayer, where the bolt and both rope ends are placed.
        Add<RepairInteract>(hand, ("interactDistance", 1f), ("pickupMask", (LayerMask)(1 << ItemsLayer)));

        var gameManager = Make("GameManager", 0, 8);
        EndText = Make("EndText", 0, 0, gameManager.transform);
        // It starts inactive; Program prints end=shown once it is active in the hierarchy.
        EndText.SetActive(false);
        Add<GameManager>(gameManager, ("text", EndText));

        var battery = Make("Battery", -12, 6);
        BatteryFG = Make("BatteryFG", 0, 0, battery.transform).AddComponent<SpriteRenderer>();
        var lightBar = Make("LightBar", 0, -1, battery.transform);
        // The sprites are named battery0 to battery3, so the printed battery= value tells which
        // one BatteryFG holds.
        var sprites = new Sprite[4];
        for (int i = 0; i < sprites.Length; i++)
            sprites[i] = new Sprite { name = "battery" + i };
        var batteryPuzzle = Add<BatteryPuzzle>(battery, ("batteryFG", BatteryFG), ("batteryChargeLevel", sprites),
            ("batteryLight", Light(Make("BatteryLight", 0, 0, lightBar.transform))),
            ("batteryLight2", Light(Make("BatteryLight2", 0, 1, battery.transform))));

        var sequence = Make("Sequence", 12, 6);
        var lights = new SequencePuzzleLight[2];
        for (int i = 0; i < lights.Length; i++)
        {
            // The lights sit at world x 12 and 14, and each has an inactive child named Clona1 or
            // Clona2.
            var light = Make("SequenceLight" + (i + 1), i * 2, 0, sequence.transform);
            var clona = Make("Clona" + (i + 1), 0, 0, light.transform);
            clona.SetActive(false);
            lights[i] = Add<SequencePuzzleLight>(light, ("clona", clona));
        }
        Add<SequencePuzzleController>(sequence, ("lights", lights));

        Rope("RopeA", batteryPuzzle, new Vector2(3, 4), new Vector2(3, 1.5f), new Vector2(5, 1.5f));

        var boltSlot = Make("BoltSlot", 6.5f, 1);
        Box(boltSlot, 0.5f, 0.5f, 0, "BoltSlot");
        var mounted = Make("MountedBolt", 0, 0, boltSlot.transform);
        var mountedBody = mounted.AddComponent<Rigidbody2D>();
        mounted.SetActive(false);
        // The loose bolt starts at (4.5, 3.5) on the items layer with heavy drag, while the slot's
        // own MountedBolt child stays inactive.
        var bolt = Make("Bolt", 4.5f, 3.5f);
        Box(bolt, 0.3f, 0.3f, ItemsLayer, "Bolt");
        bolt.AddComponent<Rigidbody2D>().drag = 50;
        Add<BoltController>(boltSlot, ("bolt", bolt.AddComponent<HoldController>()), ("attachedBolt", mountedBody),
            ("connectedPuzzle", batteryPuzzle), ("pathContainer", Paths("BoltSlot", -9, 4)));

        var switchObject = Make("Switch", -2, 1);
        // The knob starts below the centre, switched off.
        var knob = Make("Knob", 0, -0.5f, switchObject.transform);
        Box(knob, 0.3f, 0.3f, 0, "Switch");
        knob.AddComponent<Rigidbody2D>().drag = 10;
        // The switch's connectedPuzzle is the first sequence light and RopeB's is the second,
        // while RopeA and the bolt slot both point at the battery puzzle.
        Add<SwitchController>(switchObject, ("knob", knob.transform), ("connectedPuzzle", lights[0]),
            ("pathContainer", Paths("Switch", 9, 4)));

        Rope("RopeB", lights[1], new Vector2(-7, 4), new Vector2(-7, 1.5f), new Vector2(-9, 1.5f));
    }

    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        var gameObject = new GameObject(name);
        // The parent is set before localPosition, so x and y are offsets from the parent, or world
        // coordinates when there is no parent.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        // Fields are written right after the component is added, in the order given.
        var component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields)
            EngineLoop.Set(component, field, value);
        return component;
    }

    static void Box(GameObject gameObject, float width, float height, int layer = 0, string tag = "Untagged")
    {
        gameObject.layer = layer;
        gameObject.tag = tag;
        // The box is centred on the object's position with the given width and height; layer 0 and
        // the Untagged tag are the defaults.
        gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    static Light2D Light(GameObject gameObject)
    {
        var light = gameObject.AddComponent<Light2D>();
        light.enabled = false;
        return light;
    }

    // A toggle's power path: a sprite tinted and lit while the toggle is powered.
    static GameObject Paths(string name, float x, float y)
    {
        var container = Make(name + "Paths", x, y);
        var path = Make(name + "Path", 0, 0, container.transform);
        path.AddComponent<SpriteRenderer>().size = new Vector2(2, 0.2f);
        Light(path);
        var pathController = path.AddComponent<PathController>();
        pathController.normalColour = new Color(0.3f, 0.3f, 0.3f);
        pathController.onColour = new Color(1, 0.8f, 0.2f);
        return container;
    }

    static void Rope(string name, PuzzleBase puzzle, Vector2 start, Vector2 end, Vector2 slot)
    {
        var rope = Make(name, start.x, start.y);
        var startPoint = Make(name + "Start", 0, 0, rope.transform);
        // The end is given in world terms and turned into an offset from the rope: for RopeA, (3,
        // 1.5) - (3, 4) = (0, -2.5). The slot is a root object, so its point stays in world terms.
        var ropeEnd = Make(name + "End", end.x - start.x, end.y - start.y, rope.transform);
        Box(ropeEnd, 0.3f, 0.3f, ItemsLayer);
        ropeEnd.AddComponent<Rigidbody2D>().drag = 5;
        ropeEnd.AddComponent<DistanceJoint2D>();
        ropeEnd.AddComponent<HoldController>();
        rope.AddComponent<LineRenderer>();
        Add<RopeController>(rope, ("ropeEnd", ropeEnd.transform), ("ropeSlot", Make(name + "Slot", slot.x, slot.y).transform),
            ("connectedPuzzle", puzzle), ("pathContainer", Paths(name, start.x, 7)));
        var ropeScript = rope.AddComponent<Rope>();
        ropeScript.StartPoint = startPoint.transform;
        ropeScript.EndPoint = ropeEnd.transform;
    }
}
