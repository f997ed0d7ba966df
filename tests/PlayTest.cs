/*
 * Test helpers: every test starts from an empty world, builds its objects with the engine stand-in
 * and steps frames as the host does.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PlayTest
{
    protected PlayTest()
    {
        Host.Reset();
    }

    protected static readonly Vector3 Aside = new(5f, 0f, 0f);

    protected static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.position = position;
        if (parent != null)
            obj.transform.SetParent(parent);
        return obj;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Host.Step();
    }

    // One frame with the button or key held, then one with it released.
    protected static void Press(string button)
    {
        Host.SetButton(button, true);
        Host.Step();
        Host.SetButton(button, false);
        Host.Step();
    }

    // The player as the levels hold it: tag and layer Player, a body, a capsule and a model child.
    protected static GameObject Player(Vector3 position)
    {
        var player = Make("Player", position);
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        Make("Model", position, player.transform).AddComponent<Animator>();
        return player;
    }

    // A solid body that is not the player.
    protected static GameObject Crate(Vector3 position)
    {
        var crate = Make("Crate", position);
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        return crate;
    }

    // A trigger volume of the given kind, one unit wide.
    protected static T Volume<T>(Vector3 position, bool isTrigger = true) where T : MonoBehaviour, new()
    {
        var obj = Make(typeof(T).Name, position);
        obj.AddComponent<BoxCollider>().isTrigger = isTrigger;
        return obj.AddComponent<T>();
    }

    // The stick's tilt in degrees about z: -28 is on, +28 is off.
    protected static float Tilt(Transform stick) => -MathF.Asin(stick.up.x) * Mathf.Rad2Deg;
}
