/*
 * Plain stand-in for the Unity engine (not Unity itself): time, input, the application and the
 * attributes that the scripts use. The host (Host.cs) moves time and sets the input.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Time
{
    public static float time => (float)Host.now;
    public static float deltaTime { get; internal set; }
    public static float fixedDeltaTime => 0.02f;
}

public enum KeyCode { Return = 13, C = 99, F = 102, R = 114 }

public static class Input
{
    public static float GetAxis(string axisName) => Host.axes.GetValueOrDefault(axisName);
    public static bool GetButtonDown(string buttonName) => Host.held.Contains(buttonName) && !Host.previous.Contains(buttonName);
    public static bool GetKey(KeyCode key) => Host.held.Contains(key.ToString());
    public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    public static bool GetKeyUp(KeyCode key) => !GetKey(key) && Host.previous.Contains(key.ToString());
}

public static class Application
{
    public static bool isPlaying => !Host.EditMode;
    public static void Quit() => Host.QuitAsked = true;
}

public sealed class ExecuteInEditMode : Attribute { }

public sealed class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent) { }
}

public sealed class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}
