// Stand-in for the Unity engine's math types: Vector3, Quaternion, Rect, Color, Mathf and Random.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    // Keeps the Euler angles it was made from
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        /// <summary>
        /// Only the zero Euler angles mark it as identity here, since the struct keeps nothing but
        /// those angles.
        /// </summary>
        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Prints bare numbers to three places, unlike Unity's Rect, whose text names each field.
        /// </summary>
        public override string ToString() => $"({x:0.###}, {y:0.###}, {width:0.###}, {height:0.###})";
    }

    /// <summary>
    /// Carries no channels, unlike Unity's Color, which has r, g, b and a fields.
    /// </summary>
    public struct Color
    {
    }

    public static class Mathf
    {
        // t is clamped to 0..1
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // The upper bound is left out; an empty range gives min
        public static int Range(int min, int max)
        {
            return max > min ? random.Next(min, max) : min;
        }
    }
}
