/*
 * Plain stand-in for the Unity engine: vectors, rotations, matrices, colours, random numbers.
 */
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new(0f, 0f, 0f);
    public static Vector3 one => new(1f, 1f, 1f);
    public static Vector3 right => new(1f, 0f, 0f);
    public static Vector3 up => new(0f, 1f, 0f);
    public static Vector3 down => new(0f, -1f, 0f);
    public static Vector3 forward => new(0f, 0f, 1f);
    public static Vector3 back => new(0f, 0f, -1f);

    public float this[int index] => index == 0 ? x : index == 1 ? y : z;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1f / d);

    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    public static float Angle(Vector3 from, Vector3 to)
    {
        var lengths = from.magnitude * to.magnitude;
        return lengths == 0f ? 0f : MathF.Acos(Math.Clamp(N.Vector3.Dot(from, to) / lengths, -1f, 1f)) * Mathf.Rad2Deg;
    }

    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Vector4
{
    public float x, y, z, w;

    public Vector4(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Vector4 operator +(Vector4 a, Vector4 b) => new(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
    public static implicit operator Vector4(Vector3 v) => new(v.x, v.y, v.z, 0f);
}

public struct Quaternion
{
    internal N.Quaternion value;

    public static Quaternion identity => new() { value = N.Quaternion.Identity };

    // Yaw (y), pitch (x) and roll (z) are applied roll first, then pitch, then yaw, as Unity does.
    public static Quaternion Euler(float x, float y, float z) =>
        new() { value = N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };

    public static Quaternion AngleAxis(float angle, Vector3 axis) =>
        new() { value = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * Mathf.Deg2Rad) };

    public static Quaternion Inverse(Quaternion rotation) => new() { value = N.Quaternion.Inverse(rotation.value) };

    // Clamped, the shorter way round, normalized.
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new() { value = N.Quaternion.Lerp(a.value, b.value, Mathf.Clamp01(t)) };

    public static Quaternion operator *(Quaternion a, Quaternion b) => new() { value = a.value * b.value };
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.value);
}

public struct Matrix4x4
{
    // The transpose of Unity's matrix, as System.Numerics multiplies row vectors.
    N.Matrix4x4 value;

    public static Matrix4x4 identity => new() { value = N.Matrix4x4.Identity };

    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) =>
        new() { value = N.Matrix4x4.CreateScale(s) * N.Matrix4x4.CreateFromQuaternion(q.value) * N.Matrix4x4.CreateTranslation(pos) };

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new() { value = b.value * a.value };

    public Matrix4x4 inverse => new() { value = N.Matrix4x4.Invert(value, out var inverted) ? inverted : default };

    public Vector4 GetColumn(int index) => new(value[index, 0], value[index, 1], value[index, 2], value[index, 3]);

    public void SetColumn(int index, Vector4 column) =>
        (value[index, 0], value[index, 1], value[index, 2], value[index, 3]) = (column.x, column.y, column.z, column.w);

    public Vector3 MultiplyPoint(Vector3 point) => N.Vector3.Transform(point, value);
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180f;
    public const float Rad2Deg = 180f / MathF.PI;

    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color clear => new(0f, 0f, 0f, 0f);

    public static Color Lerp(Color a, Color b, float t) =>
        new(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
}

public struct Rect
{
    public float width, height;
}

public static class Random
{
    static readonly System.Random generator = new();

    public static int Range(int min, int max) => generator.Next(min, max);
}
