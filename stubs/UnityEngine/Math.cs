// Stand-in for UnityEngine's value types and maths: Vector2, Vector3, Quaternion, Color, Color32, Random
// and Mathf.
using System;

namespace UnityEngine;

/// <summary>
/// Plain value types whose arithmetic follows Unity's formulas, except that Vector3.Lerp and
/// Color.Lerp here leave t unclamped, where Unity's Lerp clamps t to 0..1 and only LerpUnclamped
/// extrapolates.
/// </summary>
public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y)
    {
        this.x = x;
        this.y = y;
        z = 0f;
    }

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);

    public static Vector3 one => new Vector3(1f, 1f, 1f);

    /// <summary>Unclamped linear interpolation.</summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
}

public struct Quaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    /// <summary>
    /// Internal in this stub, whereas Unity's four-float Quaternion constructor is public, so code
    /// outside this assembly gets rotations only from identity, Euler and multiplication.
    /// </summary>
    internal Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    /// <summary>Rotation by z degrees about z, then x about x, then y about y (Unity's order).</summary>
    public static Quaternion Euler(float x, float y, float z) => Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);

    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    /// <summary>The Euler angles (degrees, 0 to 360) that Euler turns back into this rotation.</summary>
    public Vector3 eulerAngles
    {
        get
        {
            double m12 = 2.0 * (y * z - x * w);
            double ex, ey, ez;
            if (Math.Abs(m12) > 0.999999)
            {
                ex = Math.CopySign(Math.PI / 2, -m12);
                ey = Math.Atan2(-2.0 * (x * z - y * w), 1.0 - 2.0 * (y * y + z * z));
                ez = 0.0;
            }
            else
            {
                ex = Math.Asin(-m12);
                ey = Math.Atan2(2.0 * (x * z + y * w), 1.0 - 2.0 * (x * x + y * y));
                ez = Math.Atan2(2.0 * (x * y + z * w), 1.0 - 2.0 * (x * x + z * z));
            }
            return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
        }
    }

    internal Quaternion Inverse => new Quaternion(-x, -y, -z, w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        // v' = v + w t + q×t, with t = 2 (q×v)
        float tx = 2f * (q.y * v.z - q.z * v.y);
        float ty = 2f * (q.z * v.x - q.x * v.z);
        float tz = 2f * (q.x * v.y - q.y * v.x);
        return new Vector3(
            v.x + q.w * tx + (q.y * tz - q.z * ty),
            v.y + q.w * ty + (q.z * tx - q.x * tz),
            v.z + q.w * tz + (q.x * ty - q.y * tx));
    }

    private static Quaternion Axis(float ax, float ay, float az, float degrees)
    {
        double half = degrees * Math.PI / 360.0;
        float s = (float)Math.Sin(half);
        return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
    }

    private static float Degrees(double radians)
    {
        double d = radians * 180.0 / Math.PI % 360.0;
        return (float)(d < 0 ? d + 360.0 : d);
    }
}

public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b) : this(r, g, b, 1f)
    {
    }

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1f, 1f, 1f, 1f);

    /// <summary>Unclamped linear interpolation.</summary>
    public static Color Lerp(Color a, Color b, float t) =>
        new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
}

public struct Color32
{
    public byte r;
    public byte g;
    public byte b;
    public byte a;

    public Color32(byte r, byte g, byte b, byte a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public static class Random
{
    private static System.Random generator = new System.Random();

    public static float Range(float minInclusive, float maxInclusive)
    {
        return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static int Range(int minInclusive, int maxExclusive)
    {
        return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public static void InitState(int seed)
    {
        generator = new System.Random(seed);
    }
}

public static class Mathf
{
    public static int Abs(int value)
    {
        return Math.Abs(value);
    }
}
