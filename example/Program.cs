// The start: does Unity's part for the game's scripts (scenes, frames, input, animation events) and
// takes the player's actions as lines on standard input. What the game decides, the scripts decide.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game's scripts one typed action at a time, and prints what is on screen after each
/// action. Build is used as the scene builder, and Run is the frame pump that every command ends
/// with.
/// </summary>
public class Host
{
    /// <summary>
    /// Set by Build only when catching_mode is built, and null in any other scene. The tap and
    /// tackle commands therefore work only after play.
    /// </summary>
    public FishingModeController controller;
    /// <summary>
    /// The last fishing state printed. Run compares against it so that each state change is printed
    /// once.
    /// </summary>
    FishingModeController.FishingStates shownState;

    public Host(string dataFolder)
    {
        // Clears objects, time, seed and the resource cache before anything else, so every Host
        // starts from the same point.
        EngineLoop.Reset();
        // Unity's persistentDataPath always exists.
        System.IO.Directory.CreateDirectory(dataFolder);
        // PlayerPrefs and FriendList read and write their files under this folder.
        Application.persistentDataPath = dataFolder;
        LeanLocalization.CurrentLanguage = "English";
        SceneManager.build = Build;
    }

    /// <summary>
    /// The first argument is the data folder. Actions are read until input ends or quit makes Do
    /// return false.
    /// </summary>
    public static void Main(string[] args)
    {
        var host = new Host(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null && host.Do(line)) { }
    }

    /// <summary>Carries out one action, then shows the screen; false after quit.</summary>
    public bool Do(string line)
    {
        // Echoing the action keeps each screen printout paired with the line that caused it.
        Console.WriteLine("> " + line);
        // Words are split on single spaces, so two spaces in a row give an empty word and shift
        // the numbers that follow.
        var words = line.Split(' ');
        // An unknown first word does nothing itself, but still runs one frame and prints the
        // screen.
        switch (words[0])
        {
            // The value of GameInformation.Instance is discarded; only its getter is run.
            case "menu": SceneManager.LoadScene("menu"); _ = GameInformation.Instance; break;
            case "play": SceneManager.LoadScene("catching_mode"); break;
            // Everything after "type" becomes the text, with leading spaces trimmed: "type  Bob"
            // gives "Bob".
            case "type": Object.FindObjectOfType<InputField>().text = line.Substring(4).TrimStart(); break;
            // Presses the button of the dialog found last, which is the most recently created
            // active one. With no dialog, nothing happens.
            case "ok": Object.FindObjectsOfType<MessageDialog>().LastOrDefault()?.positiveButton?.onClick.Invoke(); break;
            case "no": Object.FindObjectsOfType<MessageDialog>().LastOrDefault()?.negativeButton?.onClick.Invoke(); break;
            // The map value is scaled by -20, so a value of 1 gives -20.
            case "spot": GameInformation.Instance.currentDepth = -20f * Object.FindObjectOfType<DepthWrapper>().GetCurrentDepth(Number(words[1]), Number(words[2])); break;
            // "worm" may stand anywhere among the words to put a worm on the hook.
            case "tackle": Tackle(GameInformation.Instance, (int)Number(words[1]), (int)Number(words[2]), (int)Number(words[3]), words.Contains("worm")); break;
            case "tap": controller.ButtonClicked(); break;
            case "drag": Drag(Number(words[1])); break;
            // Clicks the last active parentless FishBounce. Last throws when there is none.
            case "click": Object.FindObjectsOfType<FishBounce>().Last(f => f.transform.parent == null).gameObject.SendMessage("OnMouseUp"); break;
            case "wait": Run(Number(words[1])); break;
            case "seed": UnityEngine.Random.InitState((int)Number(words[1])); break;
            case "language": LeanLocalization.CurrentLanguage = words[1]; break;
            case "pause": EngineLoop.Pause(); break;
            case "quit": EngineLoop.Quit(); return false;
        }
        // Every action is followed by one frame, so its effects appear in the printout below.
        Run(Time.deltaTime);
        foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            Console.WriteLine("  " + text.text);
        foreach (var field in Object.FindObjectsOfType<InputField>())
            Console.WriteLine("  [" + field.text + "]");
        return true;
    }

    public void Run(float seconds)
    {
        // Frames are whole steps of 0.02 s: "wait 1" runs 50 frames, while "wait 0.01" gives
        // Math.Round(0.5), which is 0, so it runs none.
        for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
        {
            EngineLoop.Frame();
            // Checked every frame, so a state that lasts only one frame is still printed.
            if (controller != null && controller.fishingState != shownState)
                Console.WriteLine("state: " + (shownState = controller.fishingState));
        }
    }

    static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>The tackle the player picks: the rod, a bait of theirs on the hook, a worm or not.</summary>
    void Tackle(GameInformation gi, int rod, int table, int bait, bool worm)
    {
        gi.currentRodId = rod;
        gi.baitTableId = table;
        gi.currentBaitId = bait;
        gi.isWormAdded = worm;
        // The bait is added only when the table doesn't list it yet, so repeating a tackle command
        // doesn't add it twice.
        if (!gi.inventory.inventoryContainer.baitsIds[table].Contains(bait))
            gi.inventory.AddBait(bait, table, gi.baitInfo[table].baits[bait]);
        // Removes the first child of the hook, so the hook holds just the new bait.
        if (controller.bottom.childCount > 0)
            Object.Destroy(controller.bottom.GetChild(0).gameObject);
        // The copy is parented to the hook, which sits on the rod tip, and is handed to the
        // controller as its bait.
        controller.SetLastBait(Object.Instantiate(gi.baitInfo[table].baits[bait].prefab, controller.bottom));
    }

    /// <summary>Presses on the rod, moves the pointer up by dy over five frames and lets go.</summary>
    void Drag(float dy)
    {
        var rod = Object.FindObjectOfType<AnchoredDraggableObject>().gameObject;
        // The pointer starts on the rod's screen point, as a real press would.
        Input.mousePosition = Camera.main.WorldToScreenPoint(rod.transform.position);
        rod.SendMessage("OnMouseDown");
        // The drag is split into five steps with a frame after each: "drag 100" moves the pointer
        // 20 per frame over 0.1 s.
        for (int i = 0; i < 5; i++)
        {
            Input.mousePosition += new Vector3(0f, dy / 5f);
            rod.SendMessage("OnMouseDrag");
            Run(Time.deltaTime);
        }
        rod.SendMessage("OnMouseUp");
    }

    /// <summary>The objects of a scene, as the game's scenes hold them.</summary>
    void Build(string scene)
    {
        // Cleared for every scene, so Run stops following the controller of a scene that is gone.
        controller = null;
        if (scene == "menu")
        {
            var label = new GameObject("NickNameText");
            label.AddComponent<Text>();
            label.AddComponent<NickNameText>();
        }
        // Scenes other than menu and catching_mode get no objects.
        if (scene != "catching_mode")
            return;
        // Tagged MainCamera because Unity's Camera.main looks for that tag.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var cameraPositions = camera.AddComponent<CameraFPosController>();
        // The points have no parent, so their local positions are world positions.
        cameraPositions.pickingPoint = Child(null, "PickingPoint", new Vector3(0f, 1.5f, -3f));
        cameraPositions.fishingPoint = Child(null, "FishingPoint", new Vector3(0f, 1f, -1.5f));

        var rod = new GameObject("Rod");
        var draggable = rod.AddComponent<AnchoredDraggableObject>();
        var bender = rod.AddComponent<RodBender>();
        bender.tip = Child(rod.transform, "Tip", new Vector3(0f, 1f));
        var initiator = rod.AddComponent<RodInitiator>();
        initiator.ado = draggable;
        initiator.rodBender = bender;
        initiator.wheel = Child(rod.transform, "Wheel", Vector3.zero);

        var fishing = new GameObject("Fishing");
        controller = fishing.AddComponent<FishingModeController>();
        controller.rodAnimator = fishing.AddComponent<Animator>();
        // The hook is a child of the tip, so it moves with the tip when the rod bends.
        controller.bottom = Child(bender.tip, "Hook", Vector3.zero);
        // Fish size runs from 0.3 at key 0 to 2 at key 10.
        controller.fishSizeCurve = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(10f, 2f));
        fishing.AddComponent<RodClips>();
        // Taken as the baseline, so only later changes are printed.
        shownState = controller.fishingState;

        var gauge = new GameObject("DepthGauge");
        gauge.AddComponent<DepthController>().depthText = gauge.AddComponent<Text>();

        // The depth map: red 0 at the shore (y = 250) to 1 (20 m down) far out (y = -250).
        var map = new Texture2D(500, 500);
        for (int x = 0; x < 500; x++)
            for (int y = 0; y < 500; y++)
                map.SetPixel(x, y, new Color(y / 499f, 0f, 0f));
        new GameObject("DepthMap").AddComponent<DepthWrapper>().texture = map;

        var respawn = new GameObject("Respawn") { tag = "Respawn" };
        // Five respawn points, at x = 0, 10, 20, 30 and 40.
        for (int i = 0; i < 5; i++)
            Child(respawn.transform, "Point" + i, new Vector3(i * 10f, 0f));
    }

    /// <summary>
    /// With a null parent, the child is a scene root.
    /// </summary>
    static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name).transform;
        child.parent = parent;
        child.localPosition = localPosition;
        return child;
    }

    /// <summary>The rod's clips: each trigger plays its clip, whose event calls the controller at its end.</summary>
    class RodClips : MonoBehaviour
    {
        static readonly (string trigger, string animationEvent)[] clips = { ("Down", "PutRod"), ("Up", "OutputRod"), ("LineUp", "DropFish") };

        void Update()
        {
            var animator = GetComponent<Animator>();
            foreach (var clip in clips)
                if (animator.enabled && animator.ConsumeTrigger(clip.trigger))
                    StartCoroutine(Play(clip.animationEvent));
        }

        IEnumerator Play(string animationEvent)
        {
            // One second of simulated time is 50 frames.
            yield return new WaitForSeconds(1f);
            gameObject.SendMessage(animationEvent);
        }
    }
}
