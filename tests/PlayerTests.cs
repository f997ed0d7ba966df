/*
 * Player, light and camera (J9-J16), driven by held input and frames.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : PlayTest
{
    static Rigidbody Walker(Vector3 position, float speed = 30f)
    {
        var player = Player(position);
        player.AddComponent<PlayerMovement>().Speed = speed;
        return player.GetComponent<Rigidbody>();
    }

    static LightManager Light(float value)
    {
        var light = Make("Light", Vector3.zero).AddComponent<LightManager>();
        light.lightVal = value;
        light.lightLbl = light.gameObject.AddComponent<Text>();
        light.GameoverLbl = Make("Gameover", Vector3.zero).AddComponent<Text>();
        light.MeterFill = new GameObject("Meter").AddComponent<RectTransform>();
        return light;
    }

    static float Facing(Rigidbody body) => (body.transform.GetChild(0).localRotation * Vector3.forward).x;

    [Fact]
    public void Walking_PushesAlongRight_FacesTheModel_AndKeeps12PercentWhenReleased()
    {
        var body = Walker(Vector3.zero);
        var animator = body.transform.GetComponentInChildren<Animator>();
        Host.SetAxis("Horizontal", 1f);
        Frames(20);
        var speed = body.velocity.x;
        Assert.True(speed > 1f && body.velocity.z == 0f && animator.GetBool("Moving"));
        Assert.Equal(1f, Facing(body), 3);
        Host.SetAxis("Horizontal", 0f);
        Frames(1);
        Assert.Equal(speed * 0.12f, body.velocity.x, 3);
        Assert.False(animator.GetBool("Moving"));
        Host.SetAxis("Horizontal", -1f);
        Frames(1);
        Assert.Equal(-1f, Facing(body), 3);
    }

    [Fact]
    public void Walking_IsBlockedByASolidWallAhead_NotByOneOnThePlayerLayerOrATrigger()
    {
        var body = Walker(Vector3.zero);
        var wall = Make("Wall", new Vector3(0.7f, 0.88f, 0f)).AddComponent<BoxCollider>();
        Host.SetAxis("Horizontal", 1f);
        Frames(5);
        Assert.Equal(0f, body.velocity.x);
        wall.gameObject.layer = LayerMask.NameToLayer("Player");
        Frames(1);
        Assert.True(body.velocity.x > 0f);
        (body.velocity, body.transform.position, wall.gameObject.layer, wall.isTrigger) = (Vector3.zero, Vector3.zero, 0, true);
        Frames(1);
        Assert.True(body.velocity.x > 0f);
    }

    [Fact]
    public void Columns_RGrowsAndFShrinksTheGrowableInReach_WithinItsBounds_ForLight()
    {
        var light = Light(50f);
        var body = Walker(Vector3.zero);
        var column = Make("Column", new Vector3(1.5f, 0f, 0f));
        column.layer = LayerMask.NameToLayer("Growable");
        column.AddComponent<BoxCollider>();
        var blend = column.AddComponent<Animator>();
        column.AddComponent<GrowingCylinder>();
        Host.SetButton("R", true);
        Frames(10);
        Assert.Equal(0.333f, blend.GetFloat("Blend"), 0.001f);
        Assert.Equal(44f, light.lightVal, 0.001f);
        Assert.True(body.transform.GetComponentInChildren<Animator>().GetBool("Spell"));
        Frames(30);
        Assert.InRange(blend.GetFloat("Blend"), 1f, 1.04f);
        Host.SetButton("R", false);
        Host.SetButton("F", true);
        Frames(10);
        Assert.InRange(blend.GetFloat("Blend"), 0.66f, 0.71f);
        Assert.InRange(light.lightVal, 35.9f, 36.1f);
        column.transform.position = new Vector3(3f, 0f, 0f);
        Frames(5);
        Assert.InRange(blend.GetFloat("Blend"), 0.66f, 0.71f);
    }

    [Fact]
    public void Ghost_CostsTenLight_FadesFromThePrefabColourFor500Frames_OneAtATime()
    {
        var light = Light(50f);
        var prefab = Make("Ghost", new Vector3(0f, -50f, 0f)).AddComponent<MeshRenderer>();
        prefab.sharedMaterial = new Material { color = new Color(1f, 1f, 1f, 1f) };
        var player = Player(Vector3.zero);
        player.AddComponent<GhostScript>().ghostPrefab = prefab.gameObject;
        Frames(1);
        Press("C");
        var ghost = Object.FindObjectsOfType<MeshRenderer>()[1];
        Assert.Equal((1f, 40f), (ghost.transform.position.y, light.lightVal));
        Assert.True(player.transform.GetComponentInChildren<Animator>().GetBool("Spell"));
        Frames(247);
        Assert.Equal(0.5f, ghost.material.color.a, 0.01f);
        Assert.Equal(1f, prefab.sharedMaterial.color.a);
        Press("C");
        Frames(248);
        Assert.True(ghost && Object.FindObjectsOfType<MeshRenderer>().Length == 2);
        Frames(1);
        Assert.False(ghost);
        Press("C");
        Assert.Equal(2, Object.FindObjectsOfType<MeshRenderer>().Length);
    }

    [Fact]
    public void Light_DrainsOneEvery4Seconds_ThenCounts3_2_1AndReloadsTheScene()
    {
        Host.BuildList.Add("Level 1");
        var light = Light(1f);
        Frames(1);
        Assert.Equal(("Light: 1", 0.01f), (light.lightLbl.text, light.MeterFill.localScale.x));
        Frames(241);
        Assert.Equal(("Light: 0", 0f), (light.lightLbl.text, light.MeterFill.localScale.x));
        foreach (var count in new[] { "3", "2", "1" })
        {
            Frames(60);
            Assert.Equal("You are out of light.\n" + count, light.GameoverLbl.text);
        }
        Assert.Null(SceneManager.GetActiveScene().name);
        Frames(60);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.False(light);
    }

    [Fact]
    public void Camera_StaysTwoBelowThePlayer_AndRotateTurnsHeadingAndPlayer()
    {
        var player = Player(new Vector3(0f, 3f, 0f));
        var cam = Make("Rig", new Vector3(0f, 0f, -10f)).AddComponent<CamMovement>();
        (cam.Player, cam.RotationSpeed) = (player, 5f);
        Frames(1);
        Assert.Equal(1f, cam.transform.position.y);
        cam.Rotate(Direction.Right);
        Assert.Equal(1f, player.transform.right.z, 3);
        Frames(120);
        Assert.Equal(-1f, (cam.transform.rotation * Vector3.forward).x, 2);
    }

    [Fact]
    public void Corner_SnapsOntoItsAxes_TurnsOncePerPassAtTheCentre_WithTheVelocityAlongTheNewRight()
    {
        var body = Walker(new Vector3(3.9f, 0f, 0.3f), 0f);
        var player = body.transform;
        var rig = Make("Rig", new Vector3(5f, 0f, -10f));
        rig.tag = "MainCamera";
        rig.AddComponent<Camera>();
        rig.AddComponent<CamMovement>().Player = player.gameObject;
        Volume<CornerTurn>(new Vector3(5f, 0f, 0f)).transform.localScale = new Vector3(2f, 2f, 2f);
        Host.SetAxis("Horizontal", 1f);
        body.velocity = new Vector3(3f, 0f, 0f);
        Frames(10);
        Assert.Equal(0f, player.position.z);
        Frames(30);
        Assert.Equal("(0.00, 0.00, 1.00) (0.00, 0.00, 3.00)", player.right + " " + body.velocity);
        Frames(40);
        Assert.Equal("5.00 (0.00, 0.00, 1.00)", $"{player.position.x:F2} {player.right}");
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
        var crate = Crate(new Vector3(4f, 1f, 2.8f));
        Frames(31);
        Assert.Equal("(4.00, 1.00, 3.00)", player.position.ToString());
        Frames(60);
        Assert.InRange(Vector3.Distance(player.position, Vector3.up), 0f, 0.2f);
        Assert.Equal(2.8f, crate.transform.position.z);
        Frames(32);
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Falling_BelowMinus10_ReloadsTheScene()
    {
        Host.BuildList.Add("Level 1");
        var player = Make("Player", new Vector3(0f, -9.9f, 0f));
        player.AddComponent<PlayerFall>();
        Frames(2);
        Assert.Null(SceneManager.GetActiveScene().name);
        player.transform.position = new Vector3(0f, -10.1f, 0f);
        Frames(1);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
    }
}
