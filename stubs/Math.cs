// A stand-in for Unity: vectors, rotations, Mathf and the frame time.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static float Distance(Vector2 a, Vector2 b)
    {
        return ((Vector3)a - b).magnitude;
    }

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 back => new Vector3(0f, 0f, -1f);
    public static Vector3 positiveInfinity => new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
    public static Vector3 negativeInfinity => new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));

    /// <summary>
    /// A critically damped spring towards the target over one frame of Time.deltaTime, solved
    /// exactly: the offset decays as (x0 + (v0 + w x0) t) e^(-w t) with w = 2 / smoothTime.
    /// </summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        float omega = 2f / MathF.Max(0.0001f, smoothTime);
        // Unity's SmoothDamp also takes optional maxSpeed and deltaTime arguments; here the step
        // is always Time.deltaTime and the speed is never capped.
        float dt = Time.deltaTime;
        float decay = MathF.Exp(-omega * dt);
        Vector3 offset = current - target;
        Vector3 push = currentVelocity + offset * omega;
        currentVelocity = (currentVelocity - push * (omega * dt)) * decay;
        return target + (offset + push * dt) * decay;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    // Rotates about z first, then x, then y, as Unity's Euler angles do.
    public static Quaternion Euler(float x, float y, float z)
    {
        return Axis(y, 0f, 1f, 0f) * Axis(x, 1f, 0f, 0f) * Axis(z, 0f, 0f, 1f);
    }

    private static Quaternion Axis(float degrees, float ax, float ay, float az)
    {
        float half = degrees * Mathf.Deg2Rad / 2f;
        float s = MathF.Sin(half);
        return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
        return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    // v' = v + 2w (u x v) + 2 u x (u x v), with u the vector part.
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z);
        Vector3 t = Cross(u, v) * 2f;
        return v + t * q.w + Cross(u, t);
    }

    private static Vector3 Cross(Vector3 a, Vector3 b)
    {
        return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180f;

    public static float Tan(float f) => MathF.Tan(f);
    public static float Max(float a, float b) => MathF.Max(a, b);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
}

public static class Time
{
    // The stand-in runs fixed frames of 1/60 s.
    public static float deltaTime => 1f / 60f;
}
