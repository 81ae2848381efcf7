// The player's scene, built in code as a Unity scene would hold it: the objects, every script of src/
// attached, and their inspector fields set by name as Unity's scene loading does. A stand-in for a
// Unity scene; the example and the tests play it.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Building the scene registers every object with Engine, and Run then drives frames over those
/// objects; constructing another ParkourScene resets Engine and so clears this one's objects.
/// </summary>
public class ParkourScene
{
    /// <summary>
    /// These are the layer numbers for the player and for walls that can be wall-run. In the masks
    /// below, 1 &lt;&lt; 8 = 256 is the player's bit and 1 &lt;&lt; 9 = 512 is the wall's.
    /// </summary>
    public const int PlayerLayer = 8, StickWallsLayer = 9;

    /// <summary>
    /// The player, the camera rig, the hud, the body and the terrains are root objects. The camera
    /// holder is not a child of the player, so it moves only through the scripts on it.
    /// </summary>
    public readonly GameObject player, orientation, arrow, holder, tilt, cam, hud, body, terrain, staticTerrain;
    public readonly Rigidbody rb;
    public readonly CapsuleCollider capsule;
    public readonly playerMoveMasterScript PMMS;
    public readonly meshGenerator_static staticMesh;
    /// <summary>
    /// These are kept only so Status can read their private fields by name (fps and isClipping).
    /// </summary>
    readonly fpsScript fps;
    readonly noClipScript noClip;

    public ParkourScene()
    {
        // This must come first, because each GameObject adds itself to Engine's object list when
        // it is constructed, so a reset afterwards would drop this scene. It also zeroes time,
        // keys, gravity and the cursor left by an earlier scene.
        Engine.Reset();
        // Box sizes are full extents. The floor spans y -2 to -1, so its top face is at y = -1,
        // and it runs 100 units each way in x and z.
        Box("floor", new Vector3(0, -1.5f, 0), new Vector3(200, 1, 200), 0);
        // The wall's faces lie at x = 1.75 and 2.25, from y -1 to 5 and z 5 to 15. Layer 9 puts it
        // in the stickWalls mask given to the wall-run script.
        Box("wall-run wall", new Vector3(2, 2, 10), new Vector3(0.5f, 6, 10), 0).layer = StickWallsLayer;
        // This spans x -2 to 2, y -1 to 3 and z 19.5 to 20.5, so its top is 4 units above the
        // floor.
        Box("climb wall", new Vector3(0, 1, 20), new Vector3(4, 4, 1), 0);
        // Its underside is at y 0.25, which leaves 1.25 above the floor top at -1, less than the
        // capsule's height of 2.
        Box("low ceiling", new Vector3(0, 0.75f, -6), new Vector3(4, 1, 4), 0);
        // Rises towards -x; its low edge meets the floor at x = -3.
        Box("slope", new Vector3(-7.87f, 0.24f, 0), new Vector3(10, 1, 6), -20);

        // Layer 8 is the only bit that notPlayer_mask clears.
        player = new GameObject("player") { layer = PlayerLayer };
        rb = player.AddComponent<Rigidbody>();
        // FreezeRotation sets no position flag, so it zeroes no velocity component during physics
        // steps.
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        // The capsule keeps its default height 2 and radius 0.5, centred on the player, so
        // standing on the floor puts the player's centre near y = 0.
        capsule = player.AddComponent<CapsuleCollider>();
        // The transform of this child is handed as orientation to several scripts below, so they
        // all read and turn the same Transform.
        orientation = Child("orientation", player, Vector3.zero);
        // The anchor sits 0.6 above the player's centre; cameraPosScript on the holder receives it
        // as camPos.
        GameObject anchor = Child("camera anchor", player, new Vector3(0, 0.6f, 0));
        arrow = Child("velocity arrow", player, Vector3.zero);
        Transform yaw = orientation.transform;

        holder = new GameObject("camera holder");
        tilt = Child("tilt holder", holder, Vector3.zero);
        // This is the scene's only Camera, so Camera.main in Status resolves to it.
        cam = Child("camera", tilt, new Vector3(0, 0, 0.25f));
        cam.AddComponent<Camera>();

        // Add writes each value into the field with exactly that name. A misspelt name makes Field
        // return null and SetValue throw, and each value must be of a type the field accepts,
        // hence the f suffixes and LayerMask casts. Engine.Frame calls components in the order
        // they are added here. ~(1 << 8) keeps every layer bit except the player's.
        masterScript MS = Add<masterScript>(player, ("forward", KeyCode.W), ("backward", KeyCode.S), ("right", KeyCode.D),
            ("left", KeyCode.A), ("alt", KeyCode.LeftAlt), ("jump", KeyCode.Space), ("dash", KeyCode.LeftShift),
            ("crouch", KeyCode.LeftControl), ("orientation", yaw), ("notPlayer_mask", (LayerMask)~(1 << PlayerLayer)));
        // The masterScript made just above is passed in as MS, so it must be added before this.
        PMMS = Add<playerMoveMasterScript>(player, ("MS", MS), ("rb", rb), ("moveSpeed_default", 60f),
            ("moveSpeed_crouching", 0.5f), ("control_crouching", 0.5f));
        rigidbodyMoveScript RBMS = Add<rigidbodyMoveScript>(player, ("airControl", 0.2f), ("gravityMultiplier", 2f),
            ("drag_grounded", 6f), ("drag_air", 1f), ("orientation", yaw));
        rigidbodyJumpScript RBJS = Add<rigidbodyJumpScript>(player, ("jumpForce", 7f), ("numOfJumps", 2));
        var crouch = Add<advancedMovementScript_crouch>(player, ("sphereRadius", 0.4f), ("sphereOffset", new Vector3(0, 0.75f, 0)),
            ("lerpRate", 4f), ("scale_crouch", 1f), ("camHolder", holder.transform));
        var dash = Add<advancedMovementScript_dash>(player, ("dashForce", 20f), ("dashTime", 0.25f), ("cooldown", 1f));
        var dodge = Add<advancedMovementScript_dodge>(player, ("cooldown", 1f), ("dodgeForce", 10f));
        var climb = Add<advancedMovementScript_climb>(player, ("vaultForce", 1000f), ("resolution", 3), ("raycastDist", 1f),
            ("climbTime", 0.5f), ("range_lower", -0.5f), ("range_upper", 1.5f));
        var look = Add<playerLookScript>(cam, ("mouseSensitivity", 1f), ("clampAngle", 80f), ("lerpRate_Look", 20f),
            ("orientation", yaw), ("arrow", arrow.transform));
        // The field named holder gets the tilt child's transform, while the script itself sits on
        // the holder object.
        var tiltControl = Add<cameraControllerScript>(holder, ("lerpRate", 2.2f), ("offset_pos", new Vector3(0.4f, 0.2f, 0)),
            ("offset_rot", 15f), ("PMMS", PMMS), ("holder", tilt.transform), ("cam", cam.transform));
        // stickWalls = 1 << 9 = 512 matches only layer 9, so among the boxes only the wall-run
        // wall counts. PLS and CCS are the look and tilt scripts made above.
        var wallRun = Add<advancedMovementScript_wallRun_mkII>(player, ("raycastDist_offWall", 2f), ("raycastDist_onWall", 2.5f),
            ("gravityScale_onWall", 0.5f), ("stickWalls", (LayerMask)(1 << StickWallsLayer)), ("cooldown_wallRunTimer", 2f),
            ("canWallRunTime", 1f), ("boost_constant", 1f), ("boost_onWall", new Vector2(4, 1)),
            ("boost_offWall", new Vector3(10, 4, 8)), ("PLS", look), ("CCS", tiltControl));
        // No fields are set here, so the slide script keeps the values its own declarations give.
        var slide = Add<advancedMovementScript_slide>(player);
        // This receives every movement script added above, so it has to be added after all of
        // them.
        noClip = Add<noClipScript>(player, ("RBMS", RBMS), ("RBJS", RBJS), ("AMS_Da", dash), ("AMS_WR", wallRun),
            ("AMS_Do", dodge), ("AMS_Cl", climb), ("AMS_Cr", crouch), ("AMS_S", slide), ("rb", rb), ("orientation", yaw),
            ("debugKey", KeyCode.N), ("forward", KeyCode.W), ("backward", KeyCode.S), ("right", KeyCode.D), ("left", KeyCode.A),
            ("up", KeyCode.E), ("down", KeyCode.Q), ("speedUp", KeyCode.LeftShift),
            ("moveSpeed_standard", 10f), ("moveSpeed_fast", 30f));
        Add<cameraPosScript>(holder, ("camPos", anchor.transform), ("orientation", yaw));
        Add<fovControllerScript>(cam, ("rb", rb), ("fov_Coeff", 8f), ("fov_max_coeff", 0.5f), ("max_count", 80));
        Add<arrowScript>(arrow, ("rb", rb));

        // Status reads this text component, with its newlines flattened.
        hud = new GameObject("hud");
        hud.AddComponent<TextMeshProUGUI>();
        Add<velocityTextScript>(hud, ("RBMS", RBMS));
        fps = Add<fpsScript>(hud);
        // The body is a root object, not a child of the player. It follows only through
        // bodyInterpolateScript, which is given the player's transform.
        body = new GameObject("body");
        Add<bodyInterpolateScript>(body, ("lerpPos", player.transform));

        terrain = new GameObject("terrain");
        Add<meshGenerator>(terrain, ("width", 21), ("resolution", 0.1f), ("scale", 2f), ("moveRate", new Vector2(0.1f, 0.1f)),
            ("player", player.transform), ("orientation", yaw), ("yValue", -3f), ("coeff", 10f), ("offset", 10f));
        Add<perlinTestScript>(terrain);

        // Children are added in this order, so GetChild(0) is bottom left at world (-30, -3, 20)
        // and GetChild(1) is top right at (-20, -3, 30).
        staticTerrain = new GameObject("moving terrain");
        staticTerrain.transform.position = new Vector3(-30, -3, 20);
        Child("bottom left", staticTerrain, Vector3.zero);
        Child("top right", staticTerrain, new Vector3(10, 0, 10));
        staticMesh = Add<meshGenerator_static>(staticTerrain, ("resolution", 0.1f), ("scale", 3f), ("moveRate", new Vector2(0.3f, 0.2f)));
    }

    /// <summary>
    /// The size goes into localScale, and the box collider is the unit box under that scale. Roll
    /// turns the box about z only.
    /// </summary>
    static GameObject Box(string name, Vector3 centre, Vector3 size, float roll)
    {
        GameObject box = new GameObject(name);
        box.transform.position = centre;
        box.transform.localScale = size;
        box.transform.rotation = Quaternion.Euler(0, 0, roll);
        box.AddComponent<BoxCollider>();
        return box;
    }

    /// <summary>
    /// The parent is set before the local position because the parent setter keeps the world
    /// position. Setting localPosition first would make it a world position, which re-parenting
    /// would then preserve.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// AddComponent first adds any RequireComponent types. The fields are then set before the next
    /// Engine.Frame calls Awake.
    /// </summary>
    static T Add<T>(GameObject o, params (string name, object value)[] fields) where T : Component
    {
        T component = o.AddComponent<T>();
        foreach (var (name, value) in fields) Field(typeof(T), name).SetValue(component, value);
        return component;
    }

    /// <summary>
    /// NonPublic lets private serialized fields be set. The result is null when the type has no
    /// such field.
    /// </summary>
    static FieldInfo Field(Type type, string name) => type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    public static object Get(object o, string name) => Field(o.GetType(), name).GetValue(o);

    // One input line: frames, keys held (KeyCode names), optionally mouse=DX,DY each frame.
    public string Run(string line)
    {
        // A null separator splits on any whitespace and drops empty words. An empty line has no
        // words[0], which is why Program skips blank lines.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Frames run at 60 a second, so 30 frames is half a second of game time. A count of 0 runs
        // nothing and only reports Status.
        int frames = int.Parse(words[0], CultureInfo.InvariantCulture);
        Vector2 mouse = Vector2.zero;
        // Key names parse case-sensitively, and an unknown name throws. The keys stay held for
        // every frame of the line, so GetKeyDown fires only on its first frame, and only if the
        // previous line did not hold that key.
        var keys = words.Skip(1).Where(w => !w.StartsWith("mouse=")).Select(Enum.Parse<KeyCode>).ToList();
        // When several mouse= words appear, the last one wins.
        foreach (string w in words.Where(w => w.StartsWith("mouse=")))
        {
            // "mouse=2,-1" gives (2, -1), which is fed unchanged as the mouse axes on every frame
            // of the line.
            float[] d = w.Substring(6).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            mouse = new Vector2(d[0], d[1]);
        }
        for (int i = 0; i < frames; i++) Engine.Frame(keys, mouse);
        return Status();
    }

    /// <summary>
    /// Invariant culture with two decimals keeps the output the same on any locale; -0.5f prints as
    /// -0.50.
    /// </summary>
    static string F(float f) => f.ToString("F2", CultureInfo.InvariantCulture);
    /// <summary>
    /// Euler angles read back in 0..360, and this maps them to -180..180. For example, 350 becomes
    /// -10, while 180 stays 180.
    /// </summary>
    static float Signed(float degrees) => degrees > 180 ? degrees - 360 : degrees;
    static string FirstHeight(GameObject o)
    {
        Mesh mesh = o.GetComponent<MeshFilter>().mesh;
        // "-" means no mesh yet or no vertices; otherwise this is the first vertex's height.
        return mesh == null || mesh.vertices.Length == 0 ? "-" : F(mesh.vertices[0].y);
    }

    public string Status()
    {
        Vector3 pos = player.transform.position;
        // Left is checked first, so if both flags were set the status shows L.
        string wall = PMMS.get_is_wallRunningLeft() ? "L" : PMMS.get_is_wallRunningRight() ? "R" : "-";
        string cursor = Cursor.lockState + (Cursor.visible ? "/visible" : "/hidden");
        // Newlines become | so that each status stays on one output line.
        string text = hud.GetComponent<TextMeshProUGUI>().text.Replace("\n", "|");
        // Vectors print with two decimals, and arrow is shown relative to the player's position.
        return $"t={F(Time.time)} pos={pos} vel={rb.velocity} grounded={PMMS.get_isGrounded()} crouch={PMMS.get_isCrouching()} " +
            $"height={F(capsule.height)} wall={wall} climb={PMMS.get_isClimbing()} gravity={F(Physics.gravity.y)} " +
            $"yaw={F(orientation.transform.localEulerAngles.y)} pitch={F(Signed(cam.transform.localEulerAngles.x))} " +
            $"roll={F(Signed(tilt.transform.localEulerAngles.z))} fov={F(Camera.main.fieldOfView)} cursor={cursor} hud=\"{text}\" " +
            $"fps={Get(fps, "fps")} arrow={arrow.transform.position - pos} body={body.transform.position} " +
            $"terrain={terrain.transform.position} h={FirstHeight(terrain)} static={FirstHeight(staticTerrain)} noclip={Get(noClip, "isClipping")}";
    }
}
