// Stand-in for the Unity engine, with a frame step driven by hand. No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public enum HideFlags { DontSave = 52 }

public enum ForceMode { VelocityChange }

public class Object
{
    internal static readonly List<Object> live = new();
    bool destroyed;
    public string name;
    public HideFlags hideFlags;

    public Object() => live.Add(this);

    public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

    /// <summary>
    /// Copies the tree; the copied MonoBehaviours get Start at the next frame.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject copy = new GameObject(original.name + "(Clone)");
        copy.transform.SetParent(parent);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.transform.localScale = original.transform.localScale;
        foreach (Component component in original.components.Where(component => component is not Transform))
        {
            // MemberwiseClone is shallow, so references to objects inside the copied tree still
            // point at the original's, unlike Unity, which remaps them to the copies.
            Component clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
            live.Add(clone);
            // Clones get no Awake here, unlike Unity, which runs Awake during Instantiate on
            // active objects.
            if (clone is MonoBehaviour behaviour) Engine.starting.Add(behaviour);
        }
        foreach (Transform child in original.transform.children) Instantiate(child.gameObject, child.position, child.rotation, copy.transform).name = child.gameObject.name;
        return copy;
    }

    /// <summary>
    /// Removes a component, or a GameObject with its children; their coroutines end with them.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (!obj) return;
        // Destruction takes effect at once, so the object tests false right away, unlike Unity,
        // which delays destruction until the end of the frame.
        obj.destroyed = true;
        live.Remove(obj);
        if (obj is Component component) component.gameObject.components.Remove(component);
        if (obj is not GameObject gameObject) return;
        gameObject.transform.SetParent(null);
        foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
        foreach (Component part in gameObject.components.ToArray()) Destroy(part);
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        components.Add(transform = new Transform { gameObject = this });
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        Component component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        (component as MonoBehaviour)?.Send("Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();
    public T GetComponentInParent<T>() => GetComponent<T>() ?? (transform.parent ? transform.parent.GetComponentInParent<T>() : default);
    /// <summary>
    /// Only the flag changes here: coroutines keep running and GetComponentsInChildren still
    /// returns the object, unlike Unity, where deactivation stops coroutines and hides it from that
    /// search.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();
    public Transform parent { get; private set; }
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Transform root => parent ? parent.root : this;
    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }
}

public class MonoBehaviour : Component
{
    const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Runs the routine to its first yield at once; each frame step moves it on.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

    public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)GetType().GetMethod(methodName, AnyInstance).Invoke(this, null));

    internal void Send(string message) => Engine.Run(this, Call(GetType().GetMethod(message, AnyInstance)));

    IEnumerator Call(MethodInfo method)
    {
        method?.Invoke(this, null);
        yield break;
    }
}

/// <summary>
/// The frame clock moves 1/60 s a step; an exception is logged and the frame goes on.
/// </summary>
public static class Engine
{
    internal static readonly List<MonoBehaviour> starting = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine)> running = new();
    public static float time;

    internal static void Run(MonoBehaviour owner, IEnumerator routine)
    {
        if (Next(routine)) running.Add((owner, routine));
    }

    static bool Next(IEnumerator routine)
    {
        try
        {
            return routine.MoveNext();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception is TargetInvocationException ? exception.InnerException : exception);
            return false;
        }
    }

    public static void Step()
    {
        time += 1f / 60;
        MonoBehaviour[] starts = starting.ToArray();
        starting.Clear();
        foreach (MonoBehaviour behaviour in starts) if (behaviour) behaviour.Send("Start");
        foreach ((MonoBehaviour owner, IEnumerator routine) entry in running.ToArray())
        {
            if (entry.owner && entry.routine.Current is WaitForSecondsRealtime wait && time < wait.until) continue;
            if (!entry.owner || !Next(entry.routine)) running.Remove(entry);
        }
    }
}

public class WaitForSecondsRealtime
{
    internal readonly float until;
    /// <summary>
    /// The wait counts Engine.time, which moves only with Step, unlike Unity's real elapsed time.
    /// </summary>
    public WaitForSecondsRealtime(float time) => until = Engine.time + time;
}

public static class Resources
{
    public static T[] FindObjectsOfTypeAll<T>() => Object.live.OfType<T>().ToArray();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogException(Exception exception) => Console.WriteLine(exception);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public static Quaternion identity => new Quaternion { w = 1 };

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
        return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
    }
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

public class Rigidbody : Component
{
    public float mass = 1;
    public bool isKinematic;
    public Vector3 velocity;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class BoxCollider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);
}

public class Collision
{
    public GameObject gameObject { get; }
    public Collision(GameObject gameObject) => this.gameObject = gameObject;
}

public class ScriptableObject : Object { }

public class Sprite : Object { }
