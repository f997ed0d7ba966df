/*
 * Plain stand-in for the Unity engine (not Unity itself): animation parameters, audio, materials,
 * textures and cameras as plain values. Nothing is rendered or heard: Graphics.DrawMesh and
 * Gizmos.DrawCube are only recorded for the host to read.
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

    // Stops at the clip's end, leaving time there.
    internal void Advance(float deltaTime)
    {
        if (isPlaying && clip != null)
        {
            time = Math.Min(time + deltaTime, clip.length);
            isPlaying = time < clip.length;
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
        MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) => Host.Drawn.Add((mesh, matrix, material, properties));
}

public static class Gizmos
{
    public static Color color;
    public static Matrix4x4 matrix = Matrix4x4.identity;

    public static void DrawCube(Vector3 center, Vector3 size) => Host.GizmoCubes.Add((matrix, center, size, color));
}

public class Camera : Behaviour
{
    // The first enabled camera tagged MainCamera.
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
}

public class Canvas : Behaviour { }
