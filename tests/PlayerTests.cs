/*
 * Player, light and camera, driven by held input and frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : PlayTest
{
    /// <summary>
    /// Builds the levels' player with a PlayerMovement at the given speed and returns its
    /// Rigidbody, from which the tests read velocity and reach the model.
    /// </summary>
    static Rigidbody Walker(Vector3 position = default, float speed = 30f)
    {
        var player = Player(position);
        player.AddComponent<PlayerMovement>().Speed = speed;
        return player.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// A LightManager starting at value, with its light label on its own object and the game-over
    /// label and meter fill each on a fresh object; MeterFill's localScale.x is what the tests read
    /// as the meter.
    /// </summary>
    static LightManager Light(float value)
    {
        var light = Make("Light").AddComponent<LightManager>();
        (light.lightVal, light.lightLbl, light.GameoverLbl) = (value, light.gameObject.AddComponent<Text>(), new GameObject().AddComponent<Text>());
        light.MeterFill = new GameObject().AddComponent<RectTransform>();
        return light;
    }

    /// <summary>
    /// The model's forward x, taken from child 0, which Player makes: 1 when the model faces +x, -1
    /// when it faces -x.
    /// </summary>
    static float Facing(Rigidbody body) => (body.transform.GetChild(0).localRotation * Vector3.forward).x;

    static Animator Animator(Component player) => player.transform.GetChild(0).GetComponent<Animator>();

    [Fact]
    public void Walking_PushesAlongRight_FacesTheModel_AndKeeps12PercentWhenReleased()
    {
        var body = Walker();
        Host.SetAxis("Horizontal", 1f);
        Frames(20);
        var speed = body.velocity.x;
        Assert.True(speed > 1f && Animator(body).GetBool("Moving"));
        Assert.Equal(1f, Facing(body), 3);
        // Releasing the axis keeps 12 percent of the speed for one frame: a speed of 5 would
        // become 0.6.
        Host.SetAxis("Horizontal", 0f);
        Frames(1);
        Assert.Equal(speed * 0.12f, body.velocity.x, 3);
        Host.SetAxis("Horizontal", -1f);
        Frames(1);
        Assert.Equal(-1f, Facing(body), 3);
    }

    [Fact]
    public void Walking_IsBlockedByASolidWallAhead_NotByOneOnThePlayerLayer()
    {
        var body = Walker();
        // Placed 0.7 ahead of the player and 0.88 up, the wall holds a walk to the right at
        // exactly zero; once it is moved to the Player layer, it no longer blocks.
        var wall = Make("Wall", new Vector3(0.7f, 0.88f, 0f)).AddComponent<BoxCollider>();
        Host.SetAxis("Horizontal", 1f);
        Frames(5);
        Assert.Equal(0f, body.velocity.x);
        wall.gameObject.layer = LayerMask.NameToLayer("Player");
        Frames(1);
        Assert.True(body.velocity.x > 0f);
    }

    [Fact]
    public void Columns_RGrowsAndFShrinksTheGrowableInReach_WithinItsBounds_ForLight()
    {
        var light = Light(50f);
        var body = Walker();
        var column = Volume<GrowingCylinder>(Vector3.right * 1.5f, false);
        column.gameObject.layer = LayerMask.NameToLayer("Growable");
        var blend = column.gameObject.AddComponent<Animator>();
        Host.SetButton("R", true);
        Frames(10);
        // Ten frames of R raise Blend by 0.333, a thirtieth a frame, and spend 6 of the 50 light.
        Assert.Equal((0.333f, 44f), (MathF.Round(blend.GetFloat("Blend"), 3), MathF.Round(light.lightVal)));
        Assert.True(Animator(body).GetBool("Spell"));
        Frames(30);
        // At that rate thirty more frames would reach 1.333, but Blend holds at its top of 1.
        Assert.InRange(blend.GetFloat("Blend"), 1f, 1.04f);
        Host.SetButton("R", false);
        Host.SetButton("F", true);
        Frames(10);
        Assert.Equal((0.7f, 36f), (MathF.Round(blend.GetFloat("Blend"), 1), MathF.Round(light.lightVal)));
        // At x = 3 the column is out of reach, so five frames of F leave Blend at 0.7.
        column.transform.position = Vector3.right * 3f;
        Frames(5);
        Assert.Equal(0.7f, blend.GetFloat("Blend"), 1);
    }

    [Fact]
    public void Ghost_CostsTenLight_FadesFromThePrefabColourFor500Frames_OneAtATime()
    {
        var light = Light(50f);
        var prefab = Make("Ghost", Vector3.down * 50f).AddComponent<MeshRenderer>();
        prefab.sharedMaterial = new Material { color = new Color(1f, 1f, 1f, 1f) };
        var player = Player();
        player.AddComponent<GhostScript>().ghostPrefab = prefab.gameObject;
        Frames(1);
        Press("C");
        var ghost = UnityEngine.Object.FindObjectsOfType<MeshRenderer>()[1];
        // The ghost appears at height 1, not at the prefab's -50, and costs 10 of the 50 light.
        Assert.Equal((1f, 40f, true), (ghost.transform.position.y, light.lightVal, Animator(player.transform).GetBool("Spell")));
        Frames(247);
        // About 249 frames after the spawn the ghost's own material is at alpha 0.5, half way
        // through its 500 frames, while the prefab's shared material stays opaque.
        Assert.Equal((0.5f, 1f), (MathF.Round(ghost.material.color.a, 2), prefab.sharedMaterial.color.a));
        Press("C");
        Frames(248);
        Assert.True(ghost && UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Length == 2);
        // This frame makes 500 since the spawn and the ghost is gone, so the next C spawns a new
        // one.
        Frames(1);
        Assert.False(ghost);
        Press("C");
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Length);
    }

    [Fact]
    public void Light_DrainsOneEvery4Seconds_ThenCounts3_2_1AndReloadsTheScene()
    {
        Host.BuildList.Add("Level 1");
        var light = Light(1f);
        Frames(1);
        // A light of 1 shows as "Light: 1" and a meter of 0.01, the value over 100.
        Assert.Equal(("Light: 1", 0.01f), (light.lightLbl.text, light.MeterFill.localScale.x));
        Frames(241);
        Assert.Equal(("Light: 0", 0f), (light.lightLbl.text, light.MeterFill.localScale.x));
        foreach (var count in "321")
        {
            Frames(60);
            Assert.Equal("You are out of light.\n" + count, light.GameoverLbl.text);
        }
        // Nothing is loaded yet; 60 frames after the 1 appears, Level 1, the only build entry, is
        // loaded.
        Assert.Null(ActiveScene);
        Frames(60);
        Assert.Equal("Level 1", ActiveScene);
    }

    [Fact]
    public void Camera_StaysTwoBelowThePlayer_AndRotateTurnsHeadingAndPlayer()
    {
        var player = Player(Vector3.up * 3f);
        var cam = Make("Rig", Vector3.back * 10f).AddComponent<CamMovement>();
        (cam.Player, cam.RotationSpeed) = (player, 5f);
        Frames(1);
        Assert.Equal(1f, cam.transform.position.y);
        // Turning right sets the player's right to +z at once; the camera turns over frames until
        // it faces -x, the player's new forward.
        cam.Rotate(Direction.Right);
        Assert.Equal(1f, player.transform.right.z, 3);
        Frames(120);
        Assert.Equal(-1f, (cam.transform.rotation * Vector3.forward).x, 2);
    }

    [Fact]
    public void Corner_SnapsOntoItsAxes_TurnsOncePerPassAtTheCentre_WithTheVelocityAlongTheNewRight()
    {
        // With speed 0 the input adds nothing; the velocity of 3 carries the player into the
        // volume, which spans x 4 to 6 and z -1 to 1, and z snaps from 0.3 to 0.
        var body = Walker(new Vector3(3.9f, 0f, 0.3f), 0f);
        var player = body.transform;
        MainCamera(Vector3.back * 10f).AddComponent<CamMovement>().Player = player.gameObject;
        Volume<CornerTurn>(Vector3.right * 5f).transform.localScale = Vector3.one * 2f;
        Host.SetAxis("Horizontal", 1f);
        body.velocity = Vector3.right * 3f;
        Frames(10);
        Assert.Equal(0f, player.position.z);
        Frames(30);
        // At the centre, x = 5, right turns from +x to +z and the speed of 3 follows it.
        Assert.Equal("(0.00, 0.00, 1.00) (0.00, 0.00, 3.00)", player.right + " " + body.velocity);
        Frames(40);
        // Forty more frames in the same pass bring no second turn.
        Assert.Equal("5.00 (0.00, 0.00, 1.00)", $"{player.position.x:F2} {player.right}");
        // Re-entering from z = -1.2 along +z is a new pass, so right turns again, from +z to -x.
        player.position = new Vector3(5f, 0f, -1.2f);
        Frames(30);
        Assert.Equal("(-1.00, 0.00, 0.00) (-3.00, 0.00, 0.00)", player.right + " " + body.velocity);
    }

    [Fact]
    public void LevelEnd_PullsThePlayerToItsCentre_ThenTowardTheAxis_ThenLoadsTheNextScene()
    {
        Host.BuildList.AddRange(new[] { "Level 1", "Level 2" });
        Volume<EndTrigger>(new Vector3(4f, 1f, 3f));
        var player = Player(new Vector3(4f, 1f, 3.4f)).transform;
        var crate = Crate(new Vector3(4f, 1f, 2.8f)).transform;
        Frames(31);
        Assert.Equal("(4.00, 1.00, 3.00)", player.position.ToString());
        Frames(60);
        // After centring, 60 frames pull the player to within 0.2 of (0, 1, 0); the crate is not
        // moved.
        Assert.InRange(Vector3.Distance(player.position, Vector3.up), 0f, 0.2f);
        Assert.Equal(2.8f, crate.position.z);
        Frames(32);
        Assert.Equal("Level 2", ActiveScene);
    }

    [Fact]
    public void Falling_BelowMinus10_ReloadsTheScene()
    {
        Host.BuildList.Add("Level 1");
        var player = Make("Player", Vector3.down * 9.9f).AddComponent<PlayerFall>().transform;
        Frames(2);
        Assert.Null(ActiveScene);
        player.position = Vector3.down * 10.1f;
        Frames(1);
        // At -10.1, below the limit, one frame is enough to load Level 1.
        Assert.Equal("Level 1", ActiveScene);
    }
}
