/*
 * Plain stand-in for the Unity engine: objects, game objects, components and transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

#pragma warning disable CS0660, CS0661
public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;

    public static T Instantiate<T>(T original) where T : Object => (T)(Object)(original as GameObject).Clone(null);

    public static void Destroy(Object obj)
    {
        if (obj)
            Host.destroyQueue.Add(obj);
    }

    public static void DestroyImmediate(Object obj)
    {
        if (obj)
            obj.Kill();
    }

    internal virtual void Kill() => destroyed = true;

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object => Host.objects.SelectMany(o => o.components).OfType<T>().ToArray();
}

public enum PrimitiveType { Cube = 3 }

public sealed class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public Transform transform { get; private set; }
    internal bool keep;
    internal readonly List<Component> components = new();
    static readonly Mesh cubeMesh = new();

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        AddComponent<Transform>();
        Host.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        // Unity's serializer gives a new component empty arrays and strings, not null.
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(component) == null))
        {
            if (field.FieldType.IsArray)
                field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
            else if (field.FieldType == typeof(string))
                field.SetValue(component, "");
        }
        // AddComponent<RectTransform> replaces the Transform of a new object.
        if (component is Transform replacement)
        {
            components.Remove(transform);
            transform = replacement;
        }
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public void SendMessage(string methodName, object value = null)
    {
        foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            Host.Send(behaviour, methodName, value);
    }

    public static GameObject CreatePrimitive(PrimitiveType type)
    {
        var primitive = new GameObject(type.ToString());
        primitive.AddComponent<MeshFilter>().sharedMesh = cubeMesh;
        primitive.AddComponent<MeshRenderer>();
        primitive.AddComponent<BoxCollider>();
        return primitive;
    }

    // Copies children and components too; the copies are not yet started.
    internal GameObject Clone(Transform parent)
    {
        var copy = new GameObject(name) { tag = tag, layer = layer };
        var to = copy.transform;
        (to.localPosition, to.localRotation, to.localScale) = (transform.localPosition, transform.localRotation, transform.localScale);
        to.parentTransform = parent;
        parent?.children.Add(to);
        copy.components.AddRange(components.Where(c => c != transform).Select(c => c.CloneFor(copy)));
        foreach (var child in transform.children)
            child.gameObject.Clone(to);
        return copy;
    }

    internal override void Kill()
    {
        foreach (var child in transform.children.ToArray())
            DestroyImmediate(child.gameObject);
        transform.parentTransform?.children.Remove(transform);
        components.ForEach(c => c.destroyed = true);
        Host.objects.Remove(this);
        base.Kill();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();

    internal Component CloneFor(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        if (copy is Behaviour behaviour)
            behaviour.started = false;
        if (copy is Renderer renderer)
            renderer.ownMaterial = false;
        return copy;
    }

    internal override void Kill()
    {
        gameObject.components.Remove(this);
        base.Kill();
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool started;

    internal virtual void OnHostStart() { }
}

public class MonoBehaviour : Behaviour
{
    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Host.invokes.Add((this, methodName, Host.now + time, repeatRate));

    internal override void OnHostStart() => Host.Send(this, "Start", null);
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    internal Transform parentTransform;
    internal readonly List<Transform> children = new();

    public Transform parent => parentTransform;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Matrix4x4 localToWorldMatrix =>
        (parent == null ? Matrix4x4.identity : parent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.localToWorldMatrix.MultiplyPoint(localPosition);
        set => localPosition = parent == null ? value : parent.localToWorldMatrix.inverse.MultiplyPoint(value);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

    // Keeps the local values.
    public void SetParent(Transform newParent)
    {
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
    }
}

public sealed class RectTransform : Transform
{
    public Vector2 sizeDelta;
    public Vector2 anchoredPosition;
    public Rect rect => new() { width = sizeDelta.x, height = sizeDelta.y };
}
