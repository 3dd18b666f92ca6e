// Stand-in for the Unity engine, not Unity itself: the objects, messages, frame loop and maths of the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public sealed class SerializeField : Attribute { }

public class Object
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The copy keeps the original's name in this stub, where Unity appends "(Clone)". Only the
        // object's own components are copied, not its child objects, which Unity's Instantiate
        // copies too.
        var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
        var map = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
        foreach (var c in original.components.Skip(1))
            copy.components.Add((Component)(map[c] = c.MemberwiseClone()));
        // A field that pointed at the original or its components points at the copy's.
        foreach (var c in copy.components)
            for (var t = c.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Engine.All))
                    if (f.GetValue(c) is object v && map.TryGetValue(v, out var to)) f.SetValue(c, to);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.components.ForEach(c => Engine.Send(c, "Awake"));
        return copy;
    }

    /// <summary>
    /// Casts to GameObject, so passing a component throws InvalidCastException in this stub, where
    /// Unity's Destroy removes just that component.
    /// </summary>
    public static void Destroy(Object obj) => ((GameObject)obj).destroyed = true;
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public int layer;
    public readonly Transform transform;
    internal readonly List<Component> components = new();
    internal bool destroyed;
    public bool activeSelf { get; private set; } = true;

    // An asset, such as a prefab, is kept out of the scene.
    public GameObject(string name, bool asset = false)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        if (!asset) Engine.objects.Add(this);
    }

    /// <summary>
    /// Only sets the flag. Unlike Unity, no OnEnable or OnDisable is sent, and children of a hidden
    /// object stay live.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (Engine.objects.Contains(this)) Engine.Send(c, "Awake");
        return c;
    }

    /// <summary>
    /// A tag that was never defined gives an empty array here, where Unity throws UnityException.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) =>
        Engine.objects.Where(o => o.activeSelf && !o.destroyed && o.tag == tag).ToArray();

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

// A child moves and turns with its parent; the scripts only place and turn roots.
public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = value;
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = value;
    }

    public Vector3 right => rotation * new Vector3(1, 0, 0);
}

public class MonoBehaviour : Component
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
}

public class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

public class Animator : Component
{
    readonly Dictionary<string, bool> bools = new();
    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class TrailRenderer : Component
{
    public bool enabled;
}

// Unity's frame loop, which the host drives, on the scenes that it registers.
public static class Engine
{
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static readonly List<GameObject> objects = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new();
    static Action[] scenes;
    internal static int scene, load = -1;
    internal static double time, fixedTime;

    public static void Start(params Action[] buildScenes)
    {
        time = fixedTime = 0;
        Time.timeScale = 1;
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 1;
        (Cursor.lockState, Cursor.visible) = (CursorLockMode.None, true);
        scenes = buildScenes;
        Load(0);
    }

    public static void Frame(params KeyCode[] keys)
    {
        Input.Hold(keys);
        double dt = Time.timeScale / (double)(Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
        Time.deltaTime = (float)dt;
        time += dt;
        foreach (var b in Live().OfType<MonoBehaviour>().Where(b => !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        for (; fixedTime + 0.02 <= time + 1e-6; fixedTime += 0.02)
        {
            SendAll("FixedUpdate");
            Physics2D.Step();
        }
        SendAll("Update");
        foreach (var r in routines.Where(r => r.at <= time + 1e-6).ToList())
        {
            routines.Remove(r);
            Run(r.owner, r.routine);
        }
        SendAll("LateUpdate");
        objects.RemoveAll(o => o.destroyed);
        if ((uint)load < scenes.Length) Load(load);
        load = -1;
    }

    static void Load(int index)
    {
        objects.Clear();
        routines.Clear();
        scenes[scene = index]();
    }

    internal static List<Component> Live() => objects.Where(o => o.activeSelf && !o.destroyed).SelectMany(o => o.components).ToList();

    static void SendAll(string message) => Live().ForEach(c => Send(c, message));

    // Calls the method of that name on the most derived class, private or not.
    internal static void Send(Component c, string message, params object[] args)
    {
        if (c is not MonoBehaviour || c.gameObject.destroyed || !c.gameObject.activeSelf) return;
        MethodInfo m = null;
        for (var t = c.GetType(); m == null && t != null; t = t.BaseType) m = t.GetMethod(message, All);
        m?.Invoke(c, args);
    }

    internal static void Run(MonoBehaviour owner, IEnumerator routine)
    {
        if (!owner.gameObject.destroyed && routine.MoveNext())
            routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }
}

public static class Time
{
    public static float deltaTime;
    /// <summary>
    /// Fixed at 0.02 with no setter, where Unity lets scripts change it.
    /// </summary>
    public static float fixedDeltaTime => 0.02f;
    public static float time => (float)Engine.time;
    public static float timeScale = 1;
}

public enum KeyCode { Space, Escape, UpArrow, LeftArrow, RightArrow }

public static class Input
{
    static HashSet<KeyCode> held = new(), last = held;

    internal static void Hold(KeyCode[] keys) => (last, held) = (held, new HashSet<KeyCode>(keys));

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    /// <summary>
    /// The axis name is ignored, so any name reads the arrow keys. Unity throws ArgumentException
    /// for an axis not set up in its input settings.
    /// </summary>
    public static float GetAxisRaw(string axisName) => (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
}

public static class Application
{
    public static int targetFrameRate = -1;
    public static event Action quitting;
    public static void Quit() => quitting?.Invoke();
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}

public static class QualitySettings
{
    public static int vSyncCount = 1;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 down => new Vector3(0, -1, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    /// <summary>
    /// Exact comparison, where Unity's Vector3 == treats vectors within about 1e-5 of each other as
    /// equal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt(Dot(a - b, a - b));
    static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
}

// System.Numerics does the turning; Euler turns about z, then x, then y, as Unity does.
public struct Quaternion
{
    internal System.Numerics.Quaternion q;

    public static Quaternion identity => new() { q = System.Numerics.Quaternion.Identity };
    public static Quaternion Euler(float x, float y, float z) =>
        new() { q = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180) };
    public static Quaternion operator *(Quaternion a, Quaternion b) => new() { q = a.q * b.q };

    public static Vector3 operator *(Quaternion r, Vector3 v)
    {
        var t = System.Numerics.Vector3.Transform(new(v.x, v.y, v.z), r.q);
        return new Vector3(t.X, t.Y, t.Z);
    }
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}
