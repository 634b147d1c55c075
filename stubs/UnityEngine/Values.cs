// Plain stand-in for the Unity engine, which does not run here: only what src/ and example/ call.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        /// <summary>
        /// A zero vector gives NaN components in this stub, unlike Unity, which sets a vector too
        /// short to normalize to zero.
        /// </summary>
        public void Normalize()
        {
            float length = System.MathF.Sqrt(x * x + y * y);
            x /= length;
            y /= length;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return System.MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        /// <summary>
        /// Every vector hashes to zero in this stub, unlike Unity, which hashes the components;
        /// equal vectors still hash alike.
        /// </summary>
        public override int GetHashCode() => 0;
    }

    /// <summary>Only the angle about z is used, so only the Euler angles are kept.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red => new Color(1, 0, 0);
    }

    public static class Mathf
    {
        public const float PI = System.MathF.PI;
        public static float Atan(float f) => System.MathF.Atan(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by Quit; the start stops when it sees it.</summary>
        public static bool Quitting { get; private set; }
        public static void Quit() => Quitting = true;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool released;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;

        /// <summary>The start reports a click: the button is up at that point for the next frame.</summary>
        public static void Click(float x, float y)
        {
            mousePosition = new Vector3(x, y);
            released = true;
        }
    }
}
