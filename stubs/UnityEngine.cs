// Stand-in for the Unity engine, which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine;

public enum HideFlags { None, HideAndDontSave }

public class Object
{
    static int lastId;
    readonly int id = ++lastId;
    internal bool destroyed;
    public string name;
    public HideFlags hideFlags;
    public int GetInstanceID() => id;
    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
    public static bool operator !=(Object a, Object b) => !(a == b);
    /// <summary>
    /// Unlike Unity, a component passed here throws an invalid cast instead of keeping its
    /// GameObject.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // Unlike Unity, the copy keeps the plain name, is always active and gets fresh components
        // with default fields.
        var copy = new GameObject(original.name);
        copy.transform.position = position;
        foreach (Component c in original.components.Skip(1)) copy.Add(c.GetType());
        return copy;
    }
    public static void Destroy(Object obj)
    {
        // Unlike Unity, destruction is immediate, not delayed to the end of the frame.
        obj.destroyed = true;
        if (obj is GameObject go) { GameObject.all.Remove(go); go.components.ForEach(c => c.destroyed = true); }
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    internal bool active = true, kept;
    public GameObject(string name) { this.name = name; all.Add(this); transform = AddComponent<Transform>(); }
    public Transform transform { get; }
    /// <summary>
    /// Unlike Unity, activating later sends no Awake or OnEnable.
    /// </summary>
    public void SetActive(bool value) => active = value;
    public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    // An inactive object, a prefab, calls no Awake.
    internal Component Add(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this; components.Add(c);
        // Start is never sent, unlike Unity.
        if (active) { c.Send("Awake"); c.Send("OnEnable"); }
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal void Send(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class Transform : Component { public Vector3 position; }

public class MonoBehaviour : Component { }

public static class Time
{
    public static float deltaTime;
    // Stand-in only: plays one frame.
    public static void Frame(float seconds)
    {
        deltaTime = seconds;
        foreach (GameObject go in GameObject.all.ToArray())
            if (go.active) foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && c != null) c.Send("Update");
    }
}

public static class Mathf { public static int Min(int a, int b) => Math.Min(a, b); }

public static class Random
{
    static readonly System.Random random = new();
    public static Vector2 insideUnitCircle => new Vector2(random.NextSingle() * 2 - 1, random.NextSingle() * 2 - 1) is var v && v.x * v.x + v.y * v.y <= 1 ? v : insideUnitCircle;
}

public record struct Vector2(float x, float y)
{
    public Vector2 normalized { get { float m = MathF.Sqrt(x * x + y * y); return m > 1e-5f ? new Vector2(x / m, y / m) : default; } }
    public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static float Distance(Vector3 a, Vector3 b) { float x = a.x - b.x, y = a.y - b.y, z = a.z - b.z; return MathF.Sqrt(x * x + y * y + z * z); }
}

public struct Quaternion { public static Quaternion identity => default; }
