// Stand-in for the Unity engine (not Unity's code): the math value types and Mathf and Random, with
// Unity's conventions (left-handed, y up, Euler angles in degrees applied z, x, y).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => Mathf.Sqrt(sqrMagnitude);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = Mathf.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            return d < 1e-15f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
        }

        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float cm = current.magnitude, tm = target.magnitude, m = Mathf.MoveTowards(cm, tm, maxMagnitudeDelta);
            if (cm < 1e-6f || tm < 1e-6f) return MoveTowards(current, target, maxMagnitudeDelta);
            float angle = Angle(current, target) * Mathf.Deg2Rad;
            if (angle <= maxRadiansDelta) return target / tm * m;
            Vector3 axis = Cross(current, target);
            if (axis.sqrMagnitude < 1e-12f) axis = Cross(current, Mathf.Abs(current.y / cm) < 0.99f ? up : right);
            return Quaternion.AngleAxis(maxRadiansDelta * Mathf.Rad2Deg, axis) * current / cm * m;
        }

        /// <summary>
        /// Each axis goes through Mathf.SmoothDamp on its own, so one axis can snap to its target
        /// and zero its velocity while the others still move. Unity's Vector3.SmoothDamp instead
        /// tests for overshoot on the whole vector, using the dot product of the step past the
        /// target with the way to it, and snaps all three axes together. This stub also has no
        /// maxSpeed or deltaTime parameter and always uses no speed limit and Time.deltaTime.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime, inf = Mathf.Infinity;
            return new Vector3(Mathf.SmoothDamp(current.x, target.x, ref currentVelocity.x, smoothTime, inf, dt),
                Mathf.SmoothDamp(current.y, target.y, ref currentVelocity.y, smoothTime, inf, dt),
                Mathf.SmoothDamp(current.z, target.z, ref currentVelocity.z, smoothTime, inf, dt));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => "(" + Mathf.F2(x) + ", " + Mathf.F2(y) + ", " + Mathf.F2(z) + ")";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
        }

        /// <summary>Rotation by z degrees about z, then x about x, then y about y.</summary>
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        /// <summary>The rotation (without roll) whose forward is the direction.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return Euler(-(float)Math.Asin(Mathf.Clamp(f.y, -1f, 1f)) * Mathf.Rad2Deg, Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0f);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static float Angle(Quaternion a, Quaternion b) =>
            (float)Math.Acos(Mathf.Min(Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w), 1f)) * 2f * Mathf.Rad2Deg;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    /// <summary>A 4x4 matrix held as four rows; a mutable struct, copied by value.</summary>
    public struct Matrix4x4
    {
        private Vector4 r0, r1, r2, r3;

        public static Matrix4x4 identity => new Matrix4x4 { r0 = new Vector4(1, 0, 0, 0), r1 = new Vector4(0, 1, 0, 0), r2 = new Vector4(0, 0, 1, 0), r3 = new Vector4(0, 0, 0, 1) };

        /// <summary>
        /// Any index other than 0, 1 or 2 reads the last row here, whereas Unity's Matrix4x4.GetRow
        /// throws IndexOutOfRangeException for an index outside 0 to 3.
        /// </summary>
        public Vector4 GetRow(int index) => index == 0 ? r0 : index == 1 ? r1 : index == 2 ? r2 : r3;

        /// <summary>
        /// Likewise, any index other than 0, 1 or 2 overwrites the last row here, whereas Unity's
        /// SetRow throws IndexOutOfRangeException for an index outside 0 to 3.
        /// </summary>
        public void SetRow(int index, Vector4 row)
        {
            if (index == 0) r0 = row; else if (index == 1) r1 = row; else if (index == 2) r2 = row; else r3 = row;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
    }

    /// <summary>A ray hit; set by whoever makes one (nothing casts rays here).</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        /// <summary>Unity's built-in layers and the game's OnlyHitAlien.</summary>
        public static int NameToLayer(string layerName) =>
            Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "OnlyHitAlien" }, layerName ?? "");
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        internal static string F2(float f) => f.ToString("F2", CultureInfo.InvariantCulture);

        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        public static float MoveTowards(float current, float target, float maxDelta) => Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;

        /// <summary>Critically damped spring (Game Programming Gems 4).</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * deltaTime, exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = Clamp(current - target, -maxSpeed * smoothTime, maxSpeed * smoothTime), to = target;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = current - change + (change + temp) * exp;
            if (to - current > 0f == output > to)
            {
                output = to;
                currentVelocity = 0f;
            }
            return output;
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();


        /// <summary>In [min, max].</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>In [min, max).</summary>
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;

        public static float value => rng.Next(0, 16777217) / 16777216f;
    }
}
