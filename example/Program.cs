// Plays a level as its scene and the engine would: builds the level's objects, then moves the
// hook onto loads and markers as the player would, and prints what each move changed.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.Cameras;

// The first argument is the level number and each later one is a move, such as load:2, climber,
// box or ground, played in order on the same level.
var level = new Level(int.Parse(args[0]));
foreach (var action in args.Skip(1))
{
    System.Console.Write(level.Play(action));
}

public class Level
{
    /// <summary>
    /// hook takes the player's moves; towerHook is made only on level 16 and stays null on every
    /// other level.
    /// </summary>
    public readonly Hook hook, towerHook;
    /// <summary>
    /// An action named here makes an object of the mapped name, turned 90 degrees, that reaches the
    /// hook as a trigger entry; any other action reaches it as a collision.
    /// </summary>
    static readonly Dictionary<string, string> triggers = new()
    {
        ["climber"] = "Climber", ["box"] = "Box", ["position"] = "Position", ["obstacle"] = "DestroyObj",
    };
    /// <summary>
    /// moves spaces each move's object along x; rods and markers number Rod k and Marker k across
    /// all moves of a level, so the k-th rod and the k-th marker share a number.
    /// </summary>
    int moves, rods, markers;

    public Level(int level)
    {
        // Load empties the scene and the waiting coroutines before any object is made, so a second
        // Level in the same process starts without the first one's objects.
        Engine.Load();
        Preferences.Instance.Level = level;
        hook = MakeHook("Hook");
        var loader = Make("Loader", new Vector3(30, 0, 0));
        hook.parentLoader = loader;
        hook.loaderRCC = loader.AddComponent<RCC_CarControllerV3>();
        // The loader's two slots sit at (30, 1, -1) and (30, 1, 1); the level 8 test expects the
        // first and second box load placed there, inside the Loader.
        hook.level8Positions = new[] { Make("LoaderSlot", new Vector3(30, 1, -1)).transform, Make("LoaderSlot", new Vector3(30, 1, 1)).transform };
        hook.camTargetNew = Make("LoaderCamTarget", new Vector3(30, 3, -5));
        hook.mobileCrane = Make("MobileCrane", new Vector3(0, 0, -10));
        hook.mobileCranRcc = hook.mobileCrane.AddComponent<RCC_CarControllerV3>();
        hook.mobileCranRcc.canControl = true;
        hook.mCranFreak = Make("MobileCraneFreak");
        hook.mCranControlls = Make("MobileCraneControls");
        hook.animatedObj = Make("AnimatedObj");
        hook.pillerClimber = Make("PillarClimber");
        hook.climberToDeactive = Make("ClimberToDeactive");
        // These objects start off and show up in a move's report once a move switches them on.
        hook.arrows = Make("Arrows", active: false);
        hook.walls = Make("Walls", active: false);
        hook.animateWindwo = Make("Window", active: false);
        hook.climberToActive = Make("ClimberToActive", active: false);
        hook.platClimber = Make("PlateClimber", active: false);
        hook.gatClimber = Make("GateClimber", active: false);
        hook.gatClimber.AddComponent<BoxCollider>().enabled = false;
        hook.plates = Make("Plates", active: false);
        hook.gate = Make("Gate", active: false);
        hook.towerMobileCreaFreak = Make("TowerCraneFreak", active: false);
        hook.toweMobileCrane = Make("TowerCrane", active: false);
        hook.towerMobileCranPosition = Make("TowerCranePosition", new Vector3(-20, 0, 10));
        // The panel starts off, so "Panel on" in a move's report marks a completed level.
        Make("GameManager").AddComponent<GameManager>().levelCompletePanel = Make("LevelCompletePanel", active: false);
        var rig = Make("CameraRig");
        rig.AddComponent<ProtectCameraFromWallClip>().closestDistance = 5;
        rig.AddComponent<FreeLookCam>().SetTarget(hook.mobileCrane.transform);
        if (level == 14)
        {
            Make("Crane").AddComponent<CranController>();
        }
        if (level == 16)
        {
            towerHook = MakeHook("TowerHook");
            // Every public field of Hook declared as GameObject is copied from hook, so both hooks
            // point at the same scene objects; other fields, such as the lists MakeHook made, stay
            // the tower hook's own.
            foreach (var field in typeof(Hook).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            {
                field.SetValue(towerHook, field.GetValue(hook));
            }
            towerHook.placingGate = true;
        }
        Engine.Frame();
    }

    static GameObject Make(string name, Vector3 position = default, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.position = position;
        made.SetActive(active);
        return made;
    }

    static Hook MakeHook(string name)
    {
        var made = Make(name, new Vector3(0, 10, 0));
        made.AddComponent<BoxCollider>();
        Make(name + "Block").transform.parent = made.transform;
        var script = made.AddComponent<Hook>();
        script.placingRods = new();
        script.rodsPositions = new();
        return script;
    }

    // Plays one move of the player's hook, runs frames until nothing is pending and tells what changed.
    public string Play(string action)
    {
        // Moves go to the tower hook only while TowerCrane is on, which the level 16 test expects
        // after its second climber move.
        var player = hook.toweMobileCrane.activeSelf ? towerHook : hook;
        // Each move's object gets its own place: the third move is at (6, 0, 10).
        var place = new Vector3(++moves * 2, 0, 10);
        var move = action.Split(':');
        var made = Make(triggers.GetValueOrDefault(action, move[0] == "load" ? "PickObjects" : "Ground"), place);
        var collider = made.AddComponent<BoxCollider>();
        made.transform.localEulerAngles = new Vector3(0, triggers.ContainsKey(action) ? 90 : 0, 0);
        if (move[0] == "load")
        {
            made.tag = "PickAble";
            made.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            made.AddComponent<Rigidbody>();
            // load:2 gives two rod children at the load's place and half scale, numbered after all
            // earlier rods.
            for (int i = 0; i < int.Parse(move[1]); i++)
            {
                var rod = Make($"Rod {++rods}", place);
                rod.transform.localScale = made.transform.localScale;
                rod.transform.parent = made.transform;
            }
        }
        // A climber move gets one marker per rod the player has queued, 5 above the object and 1
        // apart in x: two queued rods on the third move give markers at (6, 5, 10) and (7, 5, 10).
        for (int i = 0; action == "climber" && i < player.placingRods.Count; i++)
        {
            var marker = Make($"Marker {++markers}", place + new Vector3(i, 5, 0));
            marker.transform.localEulerAngles = made.transform.localEulerAngles;
            marker.transform.parent = made.transform;
        }
        var before = Engine.scene.ToDictionary(g => g, State);
        var started = Time.time;
        if (triggers.ContainsKey(action))
        {
            player.gameObject.SendMessage("OnTriggerEnter", collider);
        }
        else
        {
            player.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = made });
        }
        // At least one frame runs, then frames go on until no coroutine waits and no tween plays,
        // so the move's delayed effects land within this call.
        do
        {
            Engine.Frame();
        }
        while (Engine.WaitingCoroutines > 0 || DOTween.TotalPlayingTweens() > 0);
        // Keys from before keep objects that Destroy took out of the scene, reported as destroyed;
        // objects made during the move have no earlier state and so are always listed.
        var changed = before.Keys.Union(Engine.scene).Select(g => (was: before.GetValueOrDefault(g), now: State(g))).Where(s => s.was != s.now);
        return $"{action} ({Time.time - started:0.00} s):\n" + string.Concat(changed.Select(s => $"  {s.now}\n"));
    }

    static string State(GameObject g)
    {
        var t = g.transform;
        // !g uses Object's bool conversion, which is false once the object was destroyed; its
        // transform is still read for the rest of the line.
        var state = $"{g.name} {(!g ? "destroyed" : g.activeSelf ? "on" : "off")} at {t.position} turn {t.localEulerAngles} scale {t.localScale}";
        if (t.parent) state += " in " + t.parent.name;
        if (g.GetComponent<BoxCollider>() is BoxCollider collider && !collider.enabled) state += ", collider off";
        if (g.GetComponent<Rigidbody>()) state += ", rigidbody";
        if (g.GetComponent<RCC_CarControllerV3>() is { canControl: true }) state += ", has control";
        if (g.GetComponent<FreeLookCam>() is FreeLookCam cam)
        {
            state += $", looks at {cam.Target.name}, wall clip {g.GetComponent<ProtectCameraFromWallClip>().closestDistance}";
        }
        return state;
    }
}
