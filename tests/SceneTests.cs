/*
 * Scenes, UI, audio and drawing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests : PlayTest
{
    /// <summary>
    /// Adds an object whose AudioSource has a 1-second clip and whose LoadAfterAudio names the
    /// scene to load next.
    /// </summary>
    static void Intro(string next)
    {
        var intro = Make("Intro");
        intro.AddComponent<AudioSource>().clip = new AudioClip(1f);
        intro.AddComponent<LoadAfterAudio>().SceneName = next;
    }

    [Fact]
    public void Intro_LoadsTheNamedSceneWhenItsClipEnds_OrOnReturn()
    {
        Host.BuildList.AddRange(new[] { "Intro", "Level 1" });
        Intro("Level 1");
        // At 55 frames the clip has not ended and nothing is loaded; by frame 65 it has, and Level
        // 1 is loaded.
        Frames(55);
        Assert.Null(ActiveScene);
        Frames(10);
        Assert.Equal("Level 1", ActiveScene);
        Intro("Intro");
        // Return loads the named scene in the same frame, without waiting for the clip.
        Host.SetButton("Return", true);
        Frames(1);
        Assert.Equal("Intro", ActiveScene);
    }

    [Fact]
    public void Dialog_ShowsTheIntroLineByLineOnReturn_ThenHidesFreesThePlayerAndCallsBackOnce()
    {
        var canvas = Make("Canvas").AddComponent<Canvas>();
        var text = Make("Text", Vector3.zero, canvas.transform).AddComponent<Text>();
        var dialogs = canvas.gameObject.AddComponent<DialogSystem>();
        // The dialogs are read from the output folder, and an empty dialog with id "none" is added
        // before the closing tag for use at the end of the test.
        var xml = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Dialogs.xml"));
        (dialogs.XmlAsset, dialogs.DialogsCanvas) = (new TextAsset(xml.Replace("</Dialogs>", "<Dialog Id=\"none\" /></Dialogs>")), canvas);
        var walker = Player(Aside).AddComponent<PlayerMovement>();
        Frames(1);
        int calls = 0;
        dialogs.ShowDialog("intro", true, () => calls++);
        // Each of three presses of Return shows a different line, so the intro has at least four.
        for (int line = 1; line < 4; line++)
        {
            var shown = text.text;
            Press("Return");
            Assert.NotEqual(shown, text.text);
        }
        // While the dialog shows, the canvas is on and the player's PlayerMovement is off.
        Assert.True(canvas.enabled && !walker.enabled);
        // The fourth Return and HideDialog turn the canvas off, give the player its movement back
        // and run the callback exactly once.
        Press("Return");
        dialogs.HideDialog();
        Assert.Equal((false, true, 1), (canvas.enabled, walker.enabled, calls));
        // A dialog with no lines frees the player and calls back at once; an unknown id shows nothing.
        dialogs.ShowDialog("none", true, () => calls++);
        Assert.Equal((false, true, 2), (canvas.enabled, walker.enabled, calls));
        dialogs.ShowDialog("missing", true, () => calls++);
        Assert.Equal((false, true, 2), (canvas.enabled, walker.enabled, calls));
    }

    [Fact]
    public void Parallax_MovesTheImageWithTheCameraHeightOverLevelHeight()
    {
        var cam = MainCamera(Vector3.up * 5f);
        var canvas = new GameObject().AddComponent<RectTransform>();
        var image = new GameObject().AddComponent<RectTransform>();
        image.SetParent(canvas);
        (canvas.sizeDelta, image.sizeDelta) = (new Vector2(800f, 600f), new Vector2(800f, 0f));
        image.gameObject.AddComponent<Image>().sprite = new Sprite { texture = new Texture2D(100, 250) };
        image.gameObject.AddComponent<BgParallax>().LevelHeight = 20f;
        Frames(1);
        // The numbers fit an image 2000 high (800 wide at the sprite's 100 by 250 ratio) over a
        // 600-high canvas: the 1400 of overhang times 5/20 is 350, and times 10/20 is 700.
        Assert.Equal(-350f, image.anchoredPosition.y, 3);
        cam.transform.position = Vector3.up * 10f;
        Frames(1);
        Assert.Equal(-700f, image.anchoredPosition.y, 3);
    }

    /// <summary>
    /// Each drawn tile as x/y of its matrix's translation column, in drawing order.
    /// </summary>
    static string Tiles() => string.Join(" ", Host.Drawn.Select(d => $"{d.matrix.GetColumn(3).x}/{d.matrix.GetColumn(3).y}"));

    /// <summary>
    /// The distinct textures that the drawn tiles carry in _MainTex.
    /// </summary>
    static Texture[] Drawn() => Host.Drawn.Select(d => d.properties.GetTexture("_MainTex")).Distinct().ToArray();

    [Fact]
    public void Tiler_DrawsATileAtEachRightAndUpStep_WithTexturesFromItsList_RebuiltWhenTheyChange()
    {
        var textures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
        var tiler = Make("Wall", new Vector3(1f, 2f, 3f)).AddComponent<ModelTiler>();
        (tiler.transform.localScale, tiler.Material, tiler.Textures) = (new Vector3(3f, 2f, 1f), new Material(), textures);
        Frames(1);
        // A 3 by 2 scale at (1, 2, 3) gives one tile per unit step, centred half a unit in: x 1.5,
        // 2.5, 3.5 by y 2.5, 3.5, with y stepping fastest.
        Assert.Equal("1.5/2.5 1.5/3.5 2.5/2.5 2.5/3.5 3.5/2.5 3.5/3.5", Tiles());
        Assert.All(Drawn(), texture => Assert.Contains(texture, textures));
        // A new array is picked up on the next frame without any further call.
        tiler.Textures = new[] { new Texture2D(1, 1) };
        Frames(1);
        Assert.Equal(tiler.Textures, Drawn());
        // Changing an entry in place needs UpdatePropBlocks before the drawn textures follow.
        tiler.Textures[0] = new Texture2D(2, 2);
        tiler.UpdatePropBlocks();
        Frames(1);
        Assert.Equal(tiler.Textures, Drawn());
        // In play the tiles stay where they started; outside play they follow the transform.
        tiler.transform.position = Vector3.zero;
        Frames(1);
        Assert.StartsWith("1.5/2.5", Tiles());
        Host.EditMode = true;
        Frames(1);
        Assert.StartsWith("0.5/0.5", Tiles());
    }

    [Fact]
    public void EventSystem_IsAddedAfterASceneLoad_UnlessTheSceneHasOne_OnTheObjectThatPersists()
    {
        Host.BuildList.AddRange(new[] { "Level 1", "Level 2" });
        // Keeper persists across loads and carries the checker; Other is an ordinary object that
        // the load removes.
        var keeper = Make("Keeper");
        keeper.AddComponent<DontDestroy>();
        keeper.AddComponent<EventSystemChecker>();
        var other = Make("Other");
        Frames(1);
        SceneManager.LoadScene("Level 1");
        Frames(1);
        // After the load the checker has added an EventSystem with a StandaloneInputModule forced
        // active and exactly one TouchInputModule.
        Assert.True(keeper && !other && Object.FindObjectOfType<StandaloneInputModule>().forceModuleActive);
        Assert.Single(Object.FindObjectsOfType<TouchInputModule>());
        // From here each loaded scene gets its own EventSystem, so after Level 2 there is just
        // one, and no StandaloneInputModule is found.
        SceneManager.sceneLoaded += scene => new GameObject().AddComponent<EventSystem>();
        SceneManager.LoadScene("Level 2");
        Frames(1);
        Assert.Single(Object.FindObjectsOfType<EventSystem>());
        Assert.Empty(Object.FindObjectsOfType<StandaloneInputModule>());
    }

    [Fact]
    public void Menu_QuitAsksTheHostToEnd_AndTheSlidersWriteMusicAndSfxVolumesIntoTheMixer()
    {
        var menu = new GameObject();
        menu.AddComponent<QuitApplication>().Quit();
        var levels = menu.AddComponent<SetAudioLevels>();
        levels.mainMixer = new AudioMixer();
        levels.SetMusicLevel(-10f);
        levels.SetSfxLevel(-20f);
        // The single & calls GetFloat for both names, so both out values are assigned before they
        // are compared.
        Assert.True(levels.mainMixer.GetFloat("musicVol", out var music) & levels.mainMixer.GetFloat("sfxVol", out var sfx));
        // Quit only sets the host's flag; the sliders write their raw values, -10 and -20, to
        // musicVol and sfxVol.
        Assert.Equal((true, -10f, -20f), (Host.QuitAsked, music, sfx));
    }

    [Fact]
    public void Gizmos_OutlineTheCornerVolumeAndTheTileCube()
    {
        Volume<CornerTurn>(Aside).transform.localScale = new Vector3(2f, 3f, 2f);
        Make("Wall", new Vector3(1f, 2f, 3f)).AddComponent<ModelTiler>();
        Host.DrawGizmos();
        // The corner gizmo's centre and size are the volume's position and scale, drawn at alpha
        // 0.6.
        var (_, center, size, color) = Host.GizmoCubes[0];
        Assert.Equal("(5.00, 0.00, 0.00) (2.00, 3.00, 2.00) 0.6", $"{center} {size} {color.a}");
        (var matrix, center, size, _) = Host.GizmoCubes[1];
        // The tile cube's centre is in the tiler's local space; the matrix carries it to (1.5,
        // 2.5, 3.5), half a unit in from the position, as with the tiles.
        Assert.Equal("(1.50, 2.50, 3.50)", matrix.MultiplyPoint(center).ToString());
    }
}
