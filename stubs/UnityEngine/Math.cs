// Stand-in for UnityEngine's value types and maths (the engine is not to be had): Vector2, Vector3,
// Quaternion, Color, Rect, Mathf, Random.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }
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

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    /// <summary>A rotation; Euler angles in degrees, applied z, then x, then y, as in Unity.</summary>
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

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float aAngle, Vector3 aAxis)
        {
            float lLength = aAxis.magnitude;
            if (lLength < 1e-6f)
            {
                return identity;
            }
            double lHalf = aAngle * Math.PI / 360.0;
            float s = (float)Math.Sin(lHalf) / lLength;
            return new Quaternion(aAxis.x * s, aAxis.y * s, aAxis.z * s, (float)Math.Cos(lHalf));
        }

        public static Quaternion Euler(float aX, float aY, float aZ)
        {
            return AngleAxis(aY, new Vector3(0, 1, 0)) * AngleAxis(aX, new Vector3(1, 0, 0)) * AngleAxis(aZ, new Vector3(0, 0, 1));
        }

        public static Quaternion Euler(Vector3 aAngles)
        {
            return Euler(aAngles.x, aAngles.y, aAngles.z);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public Vector3 eulerAngles
        {
            get
            {
                double lSinX = -2.0 * (y * z - w * x);
                double lX = Math.Asin(Math.Max(-1.0, Math.Min(1.0, lSinX)));
                double lY = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
                double lZ = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
                return new Vector3(Degrees(lX), Degrees(lY), Degrees(lZ));
            }
        }

        private static float Degrees(double aRadians)
        {
            double lDegrees = aRadians * 180.0 / Math.PI % 360.0;
            return (float)(lDegrees < -1e-4 ? lDegrees + 360.0 : Math.Abs(lDegrees) < 1e-4 ? 0.0 : lDegrees);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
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
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float Clamp(float aValue, float aMin, float aMax)
        {
            return aValue < aMin ? aMin : aValue > aMax ? aMax : aValue;
        }

        public static float Clamp01(float aValue)
        {
            return Clamp(aValue, 0f, 1f);
        }

        public static float Abs(float aValue)
        {
            return Math.Abs(aValue);
        }

        public static float Floor(float aValue)
        {
            return (float)Math.Floor(aValue);
        }
    }

    /// <summary>Unity's random numbers.</summary>
    public static class Random
    {
        private static readonly System.Random sRandom = new System.Random();

        /// <summary>A float in [min, max].</summary>
        public static float Range(float aMin, float aMax)
        {
            // NextDouble stays below 1, so max comes back only through float rounding, whereas
            // Unity's float Random.Range includes max.
            return aMin + (float)sRandom.NextDouble() * (aMax - aMin);
        }

        /// <summary>An int in [min, max) (max excluded, as in Unity).</summary>
        public static int Range(int aMin, int aMax)
        {
            return aMax <= aMin ? aMin : sRandom.Next(aMin, aMax);
        }
    }
}
