/*
 * Plain stand-in for the Unity engine (not Unity itself): colliders are axis-aligned boxes at their
 * object's position (rotation ignored) that only report overlaps; rigidbodies only keep a
 * velocity. There is no gravity and no collision response.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Collider : Component
{
    public bool isTrigger;
    public bool enabled = true;

    internal virtual Vector3 Size => transform.lossyScale;
    internal Vector3 Min => transform.position - Size / 2f;
    internal Vector3 Max => transform.position + Size / 2f;

    internal bool Overlaps(Collider other)
    {
        for (int i = 0; i < 3; i++)
        {
            if (Min[i] >= other.Max[i] || other.Min[i] >= Max[i])
                return false;
        }
        return true;
    }

    // Where the segment enters this box, as a fraction of it, or infinity when it doesn't.
    internal float Entry(Vector3 start, Vector3 end)
    {
        float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
        for (int i = 0; i < 3; i++)
        {
            float a = (Min[i] - start[i]) / (end[i] - start[i]), b = (Max[i] - start[i]) / (end[i] - start[i]);
            if (float.IsNaN(a) || float.IsNaN(b))
                return float.PositiveInfinity;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
        }
        return enter >= 0f && enter <= 1f && enter < exit ? enter : float.PositiveInfinity;
    }
}

public class BoxCollider : Collider { }

public class CapsuleCollider : Collider
{
    public float radius = 0.5f;
    public float height = 2f;

    internal override Vector3 Size => Vector3.Scale(transform.lossyScale, new Vector3(2f * radius, height, 2f * radius));
}

public class Collision
{
    public GameObject gameObject { get; internal set; }
}

public enum ForceMode { Acceleration = 5, VelocityChange = 2 }

public class Rigidbody : Component
{
    public Vector3 velocity;

    public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime;
}

public struct RaycastHit
{
    public Collider collider;
}

public struct LayerMask
{
    static readonly Dictionary<string, int> layers = new() { ["Default"] = 0 };

    // "Default" is 0; other names get the user layers from 8 on.
    public static int NameToLayer(string layerName) =>
        layers.TryGetValue(layerName, out var layer) ? layer : layers[layerName] = layers.Count + 7;

    public static int GetMask(params string[] layerNames)
    {
        int mask = 0;
        foreach (var layerName in layerNames)
            mask |= 1 << NameToLayer(layerName);
        return mask;
    }
}

public static class Physics
{
    // The nearest enabled collider on a masked layer that the segment enters, triggers included.
    public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
    {
        hitInfo = default;
        var nearest = float.PositiveInfinity;
        foreach (var collider in Object.FindObjectsOfType<Collider>())
        {
            var entry = collider.Entry(start, end);
            if (collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0 && entry < nearest)
                (nearest, hitInfo.collider) = (entry, collider);
        }
        return hitInfo.collider != null;
    }
}
