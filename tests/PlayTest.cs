/*
 * Test helpers: each test starts from an empty world and steps frames as the host does.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PlayTest
{
    protected static readonly Vector3 Aside = new(5f, 0f, 0f);

    protected PlayTest() => Host.Reset();

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    protected static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.transform.position = position;
        return obj;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Host.Step();
    }

    // One frame with the button held, one with it let go.
    protected static void Press(string button)
    {
        Host.SetButton(button, true);
        Host.Step();
        Host.SetButton(button, false);
        Host.Step();
    }

    // The player as the levels hold it: tag and layer Player, a body, a capsule and a model child.
    protected static GameObject Player(Vector3 position = default)
    {
        var player = Make("Player", position);
        (player.tag, player.layer) = ("Player", LayerMask.NameToLayer("Player"));
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        Make("Model", position, player.transform).AddComponent<Animator>();
        return player;
    }

    protected static GameObject MainCamera(Vector3 position)
    {
        var cam = Make("Camera", position);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    // A solid body that is not the player.
    protected static GameObject Crate(Vector3 position = default)
    {
        var crate = Make("Crate", position);
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        return crate;
    }

    // A one-unit volume holding the behaviour.
    protected static T Volume<T>(Vector3 position = default, bool isTrigger = true) where T : MonoBehaviour, new()
    {
        var obj = Make(typeof(T).Name, position);
        obj.AddComponent<BoxCollider>().isTrigger = isTrigger;
        return obj.AddComponent<T>();
    }
}
