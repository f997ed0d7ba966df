/*
 * The start, doing the host's part of Unity's player: the build list "Intro", "Level 1", "Level 2",
 * each scene built in code when it loads, and frames played on typed input with a status line.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    static readonly string[] Buttons = { "Interact", "C", "R", "F", "Return" };
    static DialogSystem introDialog;

    static T Make<T>(string name, float x = 0f, float y = 0f, float z = 0f, Transform parent = null) where T : Component, new()
    {
        var component = new GameObject(name).AddComponent<T>();
        component.transform.SetParent(parent);
        component.transform.position = new Vector3(x, y, z);
        return component;
    }

    static T Volume<T>(float x, float z = 0f) where T : Component, new()
    {
        var volume = Make<T>(typeof(T).Name, x, 0f, z);
        volume.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return volume;
    }

    static void BuildIntro()
    {
        var menu = Make<DontDestroy>("Menu").gameObject;
        menu.AddComponent<EventSystemChecker>();
        menu.AddComponent<SetAudioLevels>().mainMixer = new AudioMixer();
        menu.AddComponent<QuitApplication>();
        var intro = Make<AudioSource>("Intro clip");
        intro.clip = new AudioClip(3f);
        intro.gameObject.AddComponent<LoadAfterAudio>().SceneName = "Level 1";
    }

    // Both levels: the path runs along x to a corner at x = 24, then along z to the end.
    static void BuildLevel()
    {
        var player = Make<Rigidbody>("Player").gameObject;
        (player.tag, player.layer) = ("Player", LayerMask.NameToLayer("Player"));
        player.AddComponent<CapsuleCollider>();
        Make<Animator>("Model", parent: player.transform);
        player.AddComponent<PlayerMovement>().Speed = 10f;
        player.AddComponent<PlayerFall>();
        var ghost = Make<MeshRenderer>("Ghost", y: -100f);
        ghost.sharedMaterial = new Material { color = new Color(0.8f, 0.9f, 1f, 1f) };
        player.AddComponent<GhostScript>().ghostPrefab = ghost.gameObject;
        var rig = Make<CamMovement>("Camera rig", 0f, -2f, -10f);
        (rig.gameObject.tag, rig.Player, rig.RotationSpeed) = ("MainCamera", player, 2f);
        rig.gameObject.AddComponent<Camera>();

        var canvas = Make<RectTransform>("Background canvas");
        var image = Make<RectTransform>("Background", parent: canvas);
        (canvas.sizeDelta, image.sizeDelta) = (new Vector2(800f, 600f), new Vector2(800f, 0f));
        image.gameObject.AddComponent<Image>().sprite = new Sprite { texture = new Texture2D(512, 1024) };
        image.gameObject.AddComponent<BgParallax>().LevelHeight = 20f;
        var wall = Make<ModelTiler>("Wall", -2f, -2f, 1f);
        (wall.transform.localScale, wall.Material, wall.Textures) = (new Vector3(30f, 6f, 1f), new Material(), new[] { new Texture2D(64, 64) });
        var light = Make<LightManager>("Light");
        (light.lightVal, light.lightLbl, light.GameoverLbl) = (100f, Make<Text>("Light label"), Make<Text>("Game over label"));
        light.MeterFill = Make<RectTransform>("Light meter");
        var dialogs = Make<Canvas>("Dialogs");
        Make<Text>("Dialog text", parent: dialogs.transform);
        introDialog = dialogs.gameObject.AddComponent<DialogSystem>();
        introDialog.XmlAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogs.xml")));
        introDialog.DialogsCanvas = dialogs;

        // A lever opens the door ahead and plays a sound.
        var lever = Volume<LeverTrigger>(4f);
        Make<MeshRenderer>("Stick", 4f, parent: lever.transform);
        var door = Make<SlideAction>("Door", 7f);
        (door.transform.localScale, door.Speed, door.DeltaPos) = (new Vector3(0.5f, 3f, 1f), 1f, new Vector3(0f, 3.5f, 0f));
        door.gameObject.AddComponent<BoxCollider>();
        var sound = door.gameObject.AddComponent<AudioSource>();
        (sound.playOnAwake, sound.clip) = (false, new AudioClip(2f));
        lever.OnActions = new BaseAction[] { door, door.gameObject.AddComponent<AudioAction>() };

        // A plate opens a trap door and enables the switch, which moves a platform up and down.
        var trap = Make<TrapDoorAction>("Trap door", 12f, -1f);
        trap.Speed = 3f;
        Make<MeshRenderer>("Leaf", 11.5f, -1f, parent: trap.transform);
        Make<MeshRenderer>("Leaf", 12.5f, -1f, parent: trap.transform);
        var toggle = Volume<InteractionTrigger>(14f);
        (toggle.IsToggle, toggle.enabled) = (true, false);
        var platform = Make<SlideAction>("Platform", 16f, -1f);
        (platform.Speed, platform.DeltaPos) = (1f, new Vector3(0f, 2f, 0f));
        toggle.OnActions = toggle.OffActions = new BaseAction[] { platform };
        var enabler = Make<EnablerAction>("Switch enabler");
        enabler.Target = toggle;
        Volume<PhysicsTrigger>(10f).OnActions = new BaseAction[] { trap, enabler };

        // A column under the path: R grows it, F shrinks it.
        var column = Make<BoxCollider>("Column", 18f, -1f).gameObject;
        column.layer = LayerMask.NameToLayer("Growable");
        column.AddComponent<Animator>();
        column.AddComponent<GrowingCylinder>();
        Volume<CornerTurn>(24f).transform.localScale = new Vector3(2f, 2f, 2f);
        Volume<EndTrigger>(24f, 6f);
    }

    static void Main()
    {
        Host.BuildList.AddRange(new[] { "Intro", "Level 1", "Level 2" });
        SceneManager.sceneLoaded += scene => (scene.buildIndex == 0 ? (Action)BuildIntro : BuildLevel)();
        SceneManager.LoadScene(0);
        Host.Step();
        for (string line; !Host.QuitAsked && (line = Console.ReadLine()) != null; PrintStatus())
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var menu = Object.FindObjectOfType<SetAudioLevels>();
            for (int i = 1; i < words.Length; i++)
            {
                if (words[i - 1] == "music")
                    menu.SetMusicLevel(float.Parse(words[i]));
                if (words[i - 1] == "sfx")
                    menu.SetSfxLevel(float.Parse(words[i]));
            }
            if (words.Contains("quit"))
                Object.FindObjectOfType<QuitApplication>().Quit();
            Host.SetAxis("Horizontal", words.Contains("right") ? 1f : words.Contains("left") ? -1f : 0f);
            // Held buttons are let go in one more frame, so the next line presses them anew.
            var frames = (words.Length > 0 && int.TryParse(words[0], out var count) ? count : 1) + (Buttons.Any(words.Contains) ? 1 : 0);
            for (int i = 0; i < frames && !Host.QuitAsked; i++)
            {
                foreach (var button in Buttons)
                    Host.SetButton(button, i < frames - 1 && words.Contains(button));
                // A level opens its intro dialog, the player frozen, once the dialog system has started.
                var opening = introDialog;
                introDialog = null;
                Host.Step();
                opening?.ShowDialog("intro", true);
            }
        }
    }

    static void PrintStatus()
    {
        var player = Object.FindObjectOfType<PlayerMovement>();
        var light = Object.FindObjectOfType<LightManager>();
        var dialogs = Object.FindObjectOfType<DialogSystem>();
        var parts = new[] { $"t={Time.time:F2}", SceneManager.GetActiveScene().name, $"{player?.transform.position}", light?.lightLbl.text,
            dialogs && dialogs.DialogsCanvas.enabled ? dialogs.DialogsCanvas.GetComponentInChildren<Text>().text : "", light?.GameoverLbl.text.Replace('\n', ' ') };
        Console.WriteLine(string.Join(" | ", parts.Where(part => !string.IsNullOrEmpty(part))));
    }
}
