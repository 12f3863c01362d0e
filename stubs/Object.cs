// A stand-in for Unity: objects, the scene list of live GameObjects, components and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        // The stand-in keeps no rotation, so the given one is not stored.
        GameObject clone = new GameObject(original.name + "(Clone)");
        clone.tag = original.tag;
        foreach (Component component in original.components)
        {
            if (!(component is Transform))
                clone.components.Add(component.CopyTo(clone));
        }
        clone.transform.position = position;
        clone.transform.parent = parent;
        return clone;
    }

    public static void DestroyImmediate(GameObject gameObject)
    {
        // Only this object leaves the scene list; objects parented to it stay, and references to
        // it stay non-null, while Unity destroys the children too and makes a destroyed object
        // compare equal to null.
        GameObject.scene.Remove(gameObject);
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        List<T> found = new List<T>();
        foreach (GameObject gameObject in GameObject.scene)
        {
            if (gameObject is T match)
                found.Add(match);
            foreach (Component component in gameObject.components)
            {
                if (component is T componentMatch)
                    found.Add(componentMatch);
            }
        }
        return found.ToArray();
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();

    public string tag = "Untagged";
    public Transform transform { get; }

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component
    {
        foreach (Component component in components)
        {
            if (component is T match)
                return match;
        }
        return null;
    }

    /// <summary>
    /// Unity sends Start, Update and mouse messages itself; this stub has no player loop, so they
    /// run only when sent through here.
    /// </summary>
    public void SendMessage(string methodName)
    {
        bool received = false;
        foreach (Component component in components.ToArray())
        {
            if (!(component is MonoBehaviour))
                continue;
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
            {
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                received = true;
            }
        }
        if (!received)
            Debug.LogError($"SendMessage {methodName} has no receiver!");
    }

    public static GameObject Find(string name)
    {
        return scene.Find(gameObject => gameObject.name == name);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    internal Component CopyTo(GameObject owner)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Transform parent;
    public Vector3 forward = new Vector3(0, 0, 1);

    public void LookAt(Vector3 worldPosition)
    {
        Vector3 direction = worldPosition - position;
        float length = direction.magnitude;
        if (length > 0f)
            forward = direction * (1f / length);
    }
}

public class MonoBehaviour : Component
{
    // The stand-in has no frames to wait for, so a coroutine runs through at once.
    public void StartCoroutine(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
        }
    }
}
