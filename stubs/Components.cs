// A stand-in for Unity: the camera, colliders, line renderer, materials and inspector attributes.
using System;

namespace UnityEngine;

public class Camera : Component
{
    public float fieldOfView = 60f;

    public static Camera main => Array.Find(FindObjectsOfType<Camera>(), camera => camera.gameObject.tag == "MainCamera");
}

public class Collider : Component
{
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
}

public class LineRenderer : Component
{
    private Vector3[] positions = new Vector3[0];

    public Material material;
    public float startWidth;
    public float endWidth;
    public bool useWorldSpace = true;

    public int positionCount
    {
        get { return positions.Length; }
        set { Array.Resize(ref positions, value); }
    }

    public void SetPosition(int index, Vector3 position)
    {
        positions[index] = position;
    }
}

public class Shader : Object
{
    /// <summary>
    /// Any name gives a new shader here, even one that does not exist; Unity's Shader.Find gives
    /// null when the shader is not found.
    /// </summary>
    public static Shader Find(string name)
    {
        return new Shader { name = name };
    }
}

public class Material : Object
{
    public Shader shader;
    public Color color = Color.white;

    public Material(Shader shader)
    {
        this.shader = shader;
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1f, 1f, 1f);
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public class ContextMenuAttribute : Attribute
{
    public ContextMenuAttribute(string itemName)
    {
    }
}
