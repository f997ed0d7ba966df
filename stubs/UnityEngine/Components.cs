/*
 * Plain stand-in for the Unity engine: colliders are boxes that only report overlaps; animation,
 * audio, rendering and cameras are plain values, and nothing is drawn or heard.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Animator : Behaviour
{
    readonly Dictionary<string, object> parameters = new();

    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetTrigger(string name) => parameters[name] = true;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public bool GetBool(string name) => parameters.GetValueOrDefault(name) is true;
    public float GetFloat(string name) => parameters.GetValueOrDefault(name) as float? ?? 0f;
}

public class AudioClip : Object
{
    public float length { get; }

    public AudioClip(float length) => this.length = length;
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool playOnAwake = true;
    public float time;
    public bool isPlaying { get; private set; }
    bool paused;

    // Resumes a paused clip, else plays it from the start.
    public void Play()
    {
        time = paused ? time : 0f;
        paused = false;
        isPlaying = true;
    }

    public void Pause()
    {
        paused |= isPlaying;
        isPlaying = false;
    }

    internal override void OnHostStart()
    {
        if (playOnAwake)
            Play();
    }

    // Stops at the clip's end and rewinds time to 0, as the engine does.
    internal void Advance(float deltaTime)
    {
        if (isPlaying && clip != null)
        {
            time += deltaTime;
            isPlaying = time < clip.length;
            time = isPlaying ? time : 0f;
        }
    }
}

public class Material : Object
{
    public Color color;

    public Material() { }

    public Material(Material source) => color = source.color;
}

public class MaterialPropertyBlock
{
    readonly Dictionary<string, Texture> textures = new();

    public void SetTexture(string name, Texture value) => textures[name] = value;
    public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
}

public class Texture : Object { }

public class Texture2D : Texture
{
    public int width { get; }
    public int height { get; }

    public Texture2D(int width, int height) => (this.width, this.height) = (width, height);
}

public class Sprite : Object
{
    public Texture2D texture;
}

public class Mesh : Object { }

public class TextAsset : Object
{
    public string text { get; }

    public TextAsset(string text) => this.text = text;
}

public class MeshFilter : Component
{
    public Mesh sharedMesh;
}

public class Renderer : Component
{
    public bool enabled = true;
    public Material sharedMaterial;
    internal bool ownMaterial;

    // The first use gives this renderer its own copy of the shared material.
    public Material material
    {
        get
        {
            if (!ownMaterial && sharedMaterial != null)
                sharedMaterial = new Material(sharedMaterial);
            ownMaterial = true;
            return sharedMaterial;
        }
    }
}

public class MeshRenderer : Renderer { }

public class SpriteRenderer : Renderer { }

public static class Graphics
{
    public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex,
        MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) => Host.Drawn.Add((matrix, properties));
}

public static class Gizmos
{
    public static Color color;
    public static Matrix4x4 matrix = Matrix4x4.identity;

    public static void DrawCube(Vector3 center, Vector3 size) => Host.GizmoCubes.Add((matrix, center, size, color));
}

public class Camera : Behaviour
{
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
}

public class Canvas : Behaviour { }

public class Collider : Component
{
    public bool isTrigger;
    public bool enabled = true;

    internal virtual Vector3 Size => transform.lossyScale;
    internal (Vector3 min, Vector3 max) Box => (transform.position - Size / 2f, transform.position + Size / 2f);

    internal static bool Overlaps((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
    {
        for (int i = 0; i < 3; i++)
        {
            if (a.min[i] >= b.max[i] || b.min[i] >= a.max[i])
                return false;
        }
        return true;
    }

    // Where the segment enters this box, as a fraction of it.
    internal float Entry(Vector3 start, Vector3 end)
    {
        var (min, max) = Box;
        float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
        for (int i = 0; i < 3; i++)
        {
            float a = (min[i] - start[i]) / (end[i] - start[i]), b = (max[i] - start[i]) / (end[i] - start[i]);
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
        foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
        {
            var entry = collider.Entry(start, end);
            if (entry < nearest)
                (nearest, hitInfo.collider) = (entry, collider);
        }
        return hitInfo.collider != null;
    }
}
