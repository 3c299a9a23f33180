// Stand-in for the Unity engine's math types (UnityEngine): vectors, the identity rotation, colours,
// Mathf and a seedable Random. Only the members that the game's scripts call.
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>Equality is approximate, as in the engine.</summary>
    public struct Vector3 {
        public float x, y, z;

        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 one = new Vector3(1, 1, 1);

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static bool operator ==(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) {
            return !(a == b);
        }

        /// <summary>t is clamped to 0..1.</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static float Distance(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Vector4 {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static float Distance(Vector4 a, Vector4 b) {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z) + (a.w - b.w) * (a.w - b.w));
        }
    }

    public struct Quaternion {
        /// <summary>
        /// This stub's Quaternion holds no components, so identity carries no values, whereas
        /// Unity's identity has x, y and z at 0 and w at 1.
        /// </summary>
        public static readonly Quaternion identity = new Quaternion();
    }

    /// <summary>Channels are floats from 0 to 1; equality is approximate, as in the engine.</summary>
    public struct Color {
        public float r, g, b, a;

        public static readonly Color white = new Color(1, 1, 1, 1);

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static bool operator ==(Color x, Color y) {
            return Vector4.Distance(new Vector4(x.r, x.g, x.b, x.a), new Vector4(y.r, y.g, y.b, y.a)) < 1e-5f;
        }

        public static bool operator !=(Color x, Color y) {
            return !(x == y);
        }
    }

    /// <summary>Channels are bytes from 0 to 255.</summary>
    public struct Color32 {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c) {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c) {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        static byte ToByte(float channel) {
            return (byte)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f);
        }

        /// <summary>Works on bytes, truncating each step; t is clamped to 0..1.</summary>
        public static Color32 Lerp(Color32 a, Color32 b, float t) {
            t = Math.Clamp(t, 0f, 1f);
            return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
        }
    }

    public static class Mathf {
        /// <summary>Halves round to even, as in the engine.</summary>
        public static int RoundToInt(float f) {
            return (int)Math.Round(f);
        }
    }

    public static class Random {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) {
            // Seeds System.Random, so a seed gives other numbers than Unity's own generator gives
            // for the same seed.
            generator = new System.Random(seed);
        }

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) {
            return max > min ? generator.Next(min, max) : min;
        }

        /// <summary>Both bounds are included.</summary>
        public static float Range(float min, float max) {
            return min + (max - min) * (generator.Next(int.MaxValue) / (float)(int.MaxValue - 1));
        }
    }
}
