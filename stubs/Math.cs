// Stand-in for Unity's math types (Vector3, Vector2Int, Quaternion, Color, Mathf, Random). Not Unity:
// only the members that the scripts, the start and the tests call.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Compares components exactly, unlike Unity, whose == counts two vectors as equal when
        /// they differ by less than about 1e-5.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Vector2Int
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }

        public static Vector2Int zero => new Vector2Int(0, 0);
        public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
        public override bool Equals(object other) => other is Vector2Int v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x}, {y})";
    }

    /// <summary>A rotation; Euler angles turn about z, then x, then y, as in Unity.</summary>
    public struct Quaternion
    {
        Num.Quaternion q;

        public static Quaternion identity => new Quaternion { q = Num.Quaternion.Identity };

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { q = Num.Quaternion.CreateFromYawPitchRoll(Rad(y), Rad(x), Rad(z)) };

        public Vector3 eulerAngles
        {
            get
            {
                float x = MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1f, 1f));
                float y = MathF.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float z = MathF.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                return new Vector3(Deg(x), Deg(y), Deg(z));
            }
        }

        internal Quaternion Inverse() => new Quaternion { q = Num.Quaternion.Inverse(q) };

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Num.Vector3 v = Num.Vector3.Transform(new Num.Vector3(point.x, point.y, point.z), rotation.q);
            return new Vector3(v.X, v.Y, v.Z);
        }

        static float Rad(float degrees) => degrees * MathF.PI / 180f;
        static float Deg(float radians) => (radians * 180f / MathF.PI + 360f) % 360f;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);

        /// <summary>Gradient noise, smooth in x and y, in about 0..1.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int x0 = FloorToInt(x), y0 = FloorToInt(y);
            float dx = x - x0, dy = y - y0, u = Fade(dx), v = Fade(dy);
            float bottom = Lerp(Gradient(x0, y0, dx, dy), Gradient(x0 + 1, y0, dx - 1, dy), u);
            float top = Lerp(Gradient(x0, y0 + 1, dx, dy - 1), Gradient(x0 + 1, y0 + 1, dx - 1, dy - 1), u);
            return 0.5f + Lerp(bottom, top, v) * 0.7f;
        }

        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        /// <summary>The dot of the offset with a unit gradient hashed from the lattice point.</summary>
        static float Gradient(int ix, int iy, float dx, float dy)
        {
            uint h = (uint)(ix * 374761393 + iy * 668265263);
            h = (h ^ (h >> 13)) * 1274126177;
            float angle = (h >> 24) * (2 * MathF.PI / 256);
            return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>An int from min up to, but not including, max.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (random.Next(16777217) / 16777216f);
    }
}
