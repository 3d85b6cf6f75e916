// Stand-in for the Unity engine's math types: vectors, colours, Mathf and AnimationCurve.EaseInOut.
// Not Unity; only the members the game's scripts and the start call.
using System;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
    }

    public record struct Vector2Int(int x, int y);

    /// <summary>
    /// Equality here is exact, field by field, as for any record struct; Unity's Vector3 == treats
    /// two vectors a tiny distance apart as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    /// <summary>Rotations are kept, never applied: nothing is drawn.</summary>
    public struct Quaternion { }

    /// <summary>
    /// Equality here is exact on all four channels; Unity's Color == compares approximately, as its
    /// Vector4 does.
    /// </summary>
    public record struct Color(float r, float g, float b, float a = 1f)
    {
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static int Abs(int value) => Math.Abs(value);
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
        public static float Clamp01(float value) => Math.Min(Math.Max(value, 0f), 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public class AnimationCurve
    {
        readonly float timeStart, valueStart, timeEnd, valueEnd;

        AnimationCurve(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            this.timeStart = timeStart;
            this.valueStart = valueStart;
            this.timeEnd = timeEnd;
            this.valueEnd = valueEnd;
        }

        /// <summary>A curve that starts and ends with a flat tangent: smoothstep between the two keys.</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);

        public float Evaluate(float time)
        {
            float u = Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
            return valueStart + (valueEnd - valueStart) * u * u * (3 - 2 * u);
        }
    }
}
