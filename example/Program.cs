// The host's part, done by the Unity editor and player in the real program: lays out the scene in
// code, starts it, and turns typed lines into mouse and UI events for the stand-in engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Masks are 1 &lt;&lt; layer: floor 256, pick 1024; no mask built below includes WalkerLayer.
    /// </summary>
    const int FloorLayer = 8, WalkerLayer = 9, PickLayer = 10;
    const string Help = "commands: move X Y | down | up | click X Y | frames N | dropdown 0-3 (Free, MoveAgent, CreateAgent, DeleteAgent)"
        + " | button create|move|delete|play|reset | slider linewidth|movespeed|raynum|raydistance|raystartradius VALUE | show";
    public static GameObject CursorMarker;
    /// <summary>
    /// Show prints these in AddSlider's call order.
    /// </summary>
    public static readonly List<Text> SliderTexts = new List<Text>();
    /// <summary>
    /// Each Build overwrites the same five keys, so no entry keeps a slider of an earlier scene.
    /// </summary>
    static readonly Dictionary<string, Action<float>> Sliders = new Dictionary<string, Action<float>>();
    /// <summary>
    /// Each action reads SceneManager.Instance when it runs, so it acts on the current scene.
    /// </summary>
    static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>
    {
        { "create", () => SceneManager.Instance.SetCreateAgentMode() },
        { "move", () => SceneManager.Instance.SetMoveAgentMode() },
        { "delete", () => SceneManager.Instance.SetDeleteAgentMode() },
        { "play", () => SceneManager.Instance.ChangeGameMode() },
        { "reset", () => SceneManager.Instance.AllAgentPosReset() },
    };

    public static void Main()
    {
        Build();
        Console.WriteLine(Help);
        string line;
        // Reads until end of input; each line and the frames it asks for finish before the next
        // line is read.
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>
    /// Lays out a fresh scene, as the editor holds it, and runs its first frame. The camera looks
    /// straight down: screen (400, 300) is the floor's (0, 0, 0), 30 pixels are 1 unit, up is +Z.
    /// </summary>
    public static void Build()
    {
        // Clears every object and the input state an earlier Build left, so Build can run again.
        Engine.Clear();
        SliderTexts.Clear();
        var floorMask = (LayerMask)(1 << FloorLayer);

        // Turned 90 degrees about X, so forward points down; 10 * 2 / 600 gives 1/30 unit per
        // pixel, so screen (430, 330) gives a ray straight down through (1, 0, 1).
        var camera = Make("Camera", null, new Vector3(0, 20, 0), 0).AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.orthographicSize = 10;
        camera.pixelWidth = 800;
        camera.pixelHeight = 600;

        CursorMarker = new GameObject("Cursor");
        // Its top face is the plane y = 0; it covers x and z from -15 to 15.
        var floor = Make("Floor", null, new Vector3(0, -0.5f, 0), FloorLayer);
        Box(floor, new Vector3(30, 1, 30));
        var floorHandler = Set(floor.AddComponent<FloorCursorHandler>(), "Mask", floorMask, "MaxDistance", 100f, "CursorObject", CursorMarker);
        var floorEvents = floor.AddComponent<CursorHandler>();
        // Only click-down and hover-stay reach the floor handler.
        floorEvents.OnClickDown.AddListener(floorHandler.OnClickDown);
        floorEvents.OnHoverStay.AddListener(floorHandler.OnHoverStay);
        // Spans x 5.5 to 6.5, y 0 to 2 and z -4 to 4, on WalkerLayer.
        Box(Make("Wall", null, new Vector3(6, 1, 0), WalkerLayer), new Vector3(1, 2, 8));

        var managers = new GameObject("Managers");
        // 256 | 1024 = 1280: the cursor can hit the floor and the agent and goal roots.
        Set(managers.AddComponent<CursorScript>(), "MaxDistance", 100f, "Mask", (LayerMask)(floorMask | 1 << PickLayer));
        var scene = managers.AddComponent<SceneManager>();
        scene.MainCamera = camera;
        scene.CursorModeText = Widget<Text>();
        scene.GameModeText = Widget<Text>();
        scene.GameModeText.text = "再生";
        var manager = managers.AddComponent<HumanLikeManager>();
        AddSlider(manager, "linewidth", "LineWidth", 0.1f, 1, manager.ChangeLineWidth);
        AddSlider(manager, "movespeed", "MoveSpeed", 2, 10, manager.ChangeMoveSpeed);
        AddSlider(manager, "raynum", "RayNum", 8, 32, manager.ChangeRayNum);
        AddSlider(manager, "raydistance", "RayDistance", 3, 10, manager.ChangeRayDistance);
        AddSlider(manager, "raystartradius", "RayStartRadius", 0.5f, 2, manager.ChangeRayStartRadius);
        // Both prefabs are inactive, so Frame runs none of their scripts; clones are activated.
        Set(managers.AddComponent<AgentCreator>(), "AgentPrefab", AgentPrefab(floorMask), "GoalPrefab", GoalPrefab(floorMask));
        Engine.Frame();
    }

    static GameObject AgentPrefab(LayerMask floorMask)
    {
        var agent = Pickable("Agent", floorMask);
        // Cloning gives each renderer a new Material, so one agent's colour changes stay its own.
        agent.AddComponent<LineRenderer>().material = new Material("Line");
        agent.AddComponent<LineScript>().AxisYOffset = 0.05f;
        // With the capsule below (radius 0.3, height 2) centred here, the walker spans y 0 to 2
        // above the root.
        var human = Make("Human", agent.transform, new Vector3(0, 1, 0), WalkerLayer);
        human.tag = "Agent";
        var start = Make("Start", agent.transform, new Vector3(0, 1, 0), 0);
        var capsule = human.AddComponent<CapsuleCollider>();
        capsule.radius = 0.3f;
        capsule.height = 2;
        var walker = human.AddComponent<HumanLike>();
        walker.RaySphereRaduis = 0.2f;
        // Names must match the walker's fields exactly, spelling included.
        Set(walker, "StopRange", 0.5f, "StartPos", start, "Collider", capsule, "GroundLayerMask", floorMask, "GroundRayDistance", 2f,
            "DefaultMaterial", new Material("Default"), "MoveDirMaterial", new Material("MoveDir"),
            "DulationMatrial", new Material("Dulation"), "HitMaterial", new Material("Hit"));
        return agent;
    }

    static GameObject GoalPrefab(LayerMask floorMask)
    {
        var goal = Pickable("Goal", floorMask);
        goal.AddComponent<GoalCursorHandler>();
        return goal;
    }

    /// <summary>
    /// An inactive prefab root on the pick layer whose cursor events reach its AgentCursorHandler.
    /// </summary>
    static GameObject Pickable(string name, LayerMask floorMask)
    {
        var root = Make(name, null, Vector3.zero, PickLayer);
        root.SetActive(false);
        Box(root, new Vector3(0.6f, 0.5f, 0.6f)).center = new Vector3(0, 0.25f, 0);
        var handler = root.AddComponent<AgentCursorHandler>();
        // Show prints this renderer's colour as the marker or goal colour.
        handler.Renderer = root.AddComponent<Renderer>();
        handler.Renderer.material = new Material(name);
        handler.MaxDistance = 100;
        handler.Mask = floorMask;
        var events = root.AddComponent<CursorHandler>();
        // Cloning retargets these listeners to each clone's own handler.
        events.OnClickDown.AddListener(handler.OnClickDown);
        events.OnClickStay.AddListener(handler.OnClickStay);
        events.OnClickUp.AddListener(handler.OnClickUp);
        events.OnHoverEnter.AddListener(handler.OnHoverEnter);
        events.OnHoverStay.AddListener(handler.OnHoverStay);
        events.OnHoverExit.AddListener(handler.OnHoverExit);
        return root;
    }

    static void AddSlider(HumanLikeManager manager, string command, string field, float value, float maxValue, Action onValueChanged)
    {
        // maxValue goes first because value is clamped to it: with the default maximum of 1,
        // movespeed's start of 2 would be kept as 1.
        var slider = Widget<Slider>();
        slider.maxValue = maxValue;
        slider.value = value;
        var text = Widget<Text>();
        SliderTexts.Add(text);
        Set(manager, field + "Slider", slider, field + "Text", text);
        // The slider clamps first, so "slider raynum 50" stores 32; no frame is run.
        Sliders[command] = v => { slider.value = v; onValueChanged(); };
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition, int layer)
    {
        var obj = new GameObject(name) { layer = layer };
        // Parent first: its setter keeps the world position, so localPosition set afterwards stays
        // relative to the parent.
        obj.transform.parent = parent;
        obj.transform.localPosition = localPosition;
        return obj;
    }

    static BoxCollider Box(GameObject obj, Vector3 size)
    {
        var box = obj.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    static T Widget<T>() where T : Component, new()
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// Sets fields by name, private serialized ones too, as the inspector does.
    /// </summary>
    static T Set<T>(T target, params object[] namesAndValues)
    {
        // An odd count reads past the array's end and throws.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            // A name GetField cannot find gives null, and SetValue then throws.
            target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, namesAndValues[i + 1]);
        }
        return target;
    }

    public static void Execute(string line)
    {
        // An empty line gives the key " 0", which no case matches.
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Non-numbers become NaN but still count, so "button create" gives the key "button 1".
        var numbers = words.Skip(1).Select(w => { float v; return float.TryParse(w, out v) ? v : float.NaN; }).ToArray();
        // A case whose when clause fails falls through to the help.
        switch (words.FirstOrDefault() + " " + numbers.Length)
        {
            // NaN + anything is NaN, so one check covers both X and Y.
            case "move 2" when !float.IsNaN(numbers[0] + numbers[1]):
                Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
                Engine.Frame();
                return;
            case "down 0":
            case "up 0":
                // Frame copies ButtonHeld into Input at its start, so GetMouseButtonDown holds for
                // this one frame only.
                Input.ButtonHeld = words[0] == "down";
                Engine.Frame();
                return;
            case "click 2" when !float.IsNaN(numbers[0] + numbers[1]):
                // Three frames: move, press, release.
                Execute("move " + words[1] + " " + words[2]);
                Execute("down");
                Execute("up");
                return;
            // Runs ceil(N) frames, e.g. 3 for 2.5; NaN and negatives fail the check.
            case "frames 1" when numbers[0] >= 0:
                for (int i = 0; i < numbers[0]; i++) { Engine.Frame(); }
                return;
            // Only the four whole values pass; 1.5 falls to the help.
            case "dropdown 1" when numbers[0] == 0 || numbers[0] == 1 || numbers[0] == 2 || numbers[0] == 3:
                SceneManager.Instance.OnValueChanged((int)numbers[0]);
                return;
            case "button 1" when Buttons.ContainsKey(words[1]):
                Buttons[words[1]]();
                return;
            // numbers[0] is NaN for the slider name; numbers[1] holds the value.
            case "slider 2" when Sliders.ContainsKey(words[1]) && !float.IsNaN(numbers[1]):
                Sliders[words[1]](numbers[1]);
                return;
            case "show 0":
                Show();
                return;
        }
        Console.WriteLine(Help);
    }

    static void Show()
    {
        var scene = SceneManager.Instance;
        Console.WriteLine("mode {0}, play button {1}, sliders {2}, cursor {3}", scene.CursorModeText.text, scene.GameModeText.text,
            string.Join(" ", SliderTexts.Select(t => t.text)), CursorMarker.transform.position);
        // Only active Human walkers carry the tag, so the inactive prefab's walker is skipped;
        // each parent is its clone's marker root.
        foreach (var walker in GameObject.FindGameObjectsWithTag("Agent"))
        {
            var human = walker.GetComponent<HumanLike>();
            var marker = walker.transform.parent;
            // Counts LineRenderers on the walker and below, not the one on the marker root.
            Console.WriteLine("agent {0}: walker {1}, goal {2}, {3}, marker colour {4}, goal colour {5}, {6} lines visible",
                marker.position, walker.transform.position, human.MoveTarget.transform.position, human.PlayMode,
                marker.GetComponent<Renderer>().material.color, human.MoveTarget.GetComponent<Renderer>().material.color,
                walker.GetComponentsInChildren<LineRenderer>().Count(l => l.enabled));
        }
    }
}
