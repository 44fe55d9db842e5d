// Stand-in for the Unity engine: one scene of live components
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public static List<Component> scene = new();
    public string name;

    public static void DontDestroyOnLoad(Object _target) { } // one scene, never unloaded

    public static void Destroy(Object _target)
    {
        // Removes the target, or every component on the target GameObject, at once; Unity delays
        // the actual destruction until after the current Update loop.
        scene.RemoveAll(c => c == _target || c.gameObject == _target);
    }

    public static T[] FindObjectsOfType<T>() => scene.Where(c => c.gameObject.activeSelf).OfType<T>().ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform = new();
    public bool activeSelf = true;

    public GameObject(string _name)
    {
        name = _name;
    }

    public void SetActive(bool _value)
    {
        activeSelf = _value;
    }

    public T GetComponent<T>() => scene.Where(c => c.gameObject == this).OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        scene.Add(component);
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public bool CompareTag(string _tag) => gameObject.tag == _tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }

public class Transform
{
    public Vector3 position;
}

public record struct Vector3(float x, float y, float z);

public static class Debug
{
    public static void Log(object _message) => System.Console.WriteLine(_message);
    public static void LogWarning(object _message) => Log("Warning: " + _message);
}
