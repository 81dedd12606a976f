// Stand-in for the Unity engine: vectors, quaternion, colour, Mathf, Random and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => HashCode.Combine(x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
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

        public static Color white => new Color(1, 1, 1, 1);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);

        public static Color operator /(Color c, float d) => new Color(c.r / d, c.g / d, c.b / d, c.a / d);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);

        /// <summary>
        /// As Unity: a half rounds to the even integer.
        /// </summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        private static System.Random m_Random = new System.Random(Environment.TickCount);

        public static void InitState(int seed)
        {
            m_Random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive) => m_Random.Next(minInclusive, maxExclusive);

        /// <summary>
        /// NextDouble stays below 1, so this stub never returns maxInclusive itself, though Unity's
        /// float Range can.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)m_Random.NextDouble() * (maxInclusive - minInclusive);
    }

    /// <summary>
    /// Linear between keys: it passes through every key and holds the end values outside them.
    /// </summary>
    public class AnimationCurve
    {
        private readonly List<Vector2> m_Keys = new List<Vector2>();

        /// <summary>
        /// Returns the new key's index, or -1 when a key already sits at that time.
        /// </summary>
        public int AddKey(float time, float value)
        {
            int index = m_Keys.FindIndex(key => key.x >= time);
            if (index >= 0 && m_Keys[index].x == time)
            {
                return -1;
            }
            index = index < 0 ? m_Keys.Count : index;
            m_Keys.Insert(index, new Vector2(time, value));
            return index;
        }

        public float Evaluate(float time)
        {
            int next = m_Keys.FindIndex(key => key.x > time);
            if (m_Keys.Count == 0 || next == 0)
            {
                return m_Keys.Count == 0 ? 0 : m_Keys[0].y;
            }
            if (next < 0)
            {
                return m_Keys[m_Keys.Count - 1].y;
            }
            Vector2 a = m_Keys[next - 1];
            Vector2 b = m_Keys[next];
            return a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x);
        }

        /// <summary>
        /// The curve is linear here, so there are no tangents to smooth.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
        }
    }
}
