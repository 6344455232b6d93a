// Stand-in for the Unity engine's maths types (not the engine): vectors, quaternions about z, Mathf,
// Bounds, Color and Random, with real arithmetic, as far as src/ calls them.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Plain float arithmetic for vectors, z-only quaternions, scalar helpers, bounds, colours and
    /// uniform random points in the unit circle, with the damping functions stepping by
    /// Time.deltaTime.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 right => new Vector2(1, 0);

        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 currentVelocity,
            float smoothTime, float maxSpeed = float.PositiveInfinity)
        {
            // A critically damped spring, solved exactly over deltaTime, pulling from at most
            // maxSpeed × smoothTime away.
            float dt = Time.deltaTime;
            float omega = 2f / Math.Max(0.0001f, smoothTime);
            Vector2 offset = current - target;
            float maxOffset = maxSpeed * smoothTime;
            if (offset.magnitude > maxOffset)
                offset = offset.normalized * maxOffset;
            Vector2 goal = current - offset;
            Vector2 slope = currentVelocity + omega * offset;
            float decay = MathF.Exp(-omega * dt);
            Vector2 next = goal + (offset + slope * dt) * decay;
            currentVelocity = (slope - omega * (offset + slope * dt)) * decay;
            // It never passes the target.
            if (Dot(target - current, next - target) > 0)
            {
                next = target;
                currentVelocity = zero;
            }
            return next;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one => new Vector3(1, 1, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public Vector4 normalized
        {
            get
            {
                float m = MathF.Sqrt(x * x + y * y + z * z + w * w);
                return m > 1e-5f ? new Vector4(x / m, y / m, z / m, w / m) : new Vector4();
            }
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        // Rotations are about z only: x and y of an euler triple are ignored.
        public static Quaternion Euler(Vector3 euler)
        {
            float half = euler.z * MathF.PI / 360f;
            return new Quaternion(0, 0, MathF.Sin(half), MathF.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                // Here x and y always come out 0, while Unity's eulerAngles also reports rotation
                // about x and y.
                float z = 2 * MathF.Atan2(this.z, w) * 180f / MathF.PI;
                return new Vector3(0, 0, ((z % 360) + 360) % 360);
            }
        }
    }

    public static class Mathf
    {
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        /// <summary>
        /// System Math.Clamp throws when min is greater than max, whereas Unity's Mathf.Clamp
        /// returns a value without throwing.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sqrt(float f) => MathF.Sqrt(f);

        /// <summary>
        /// This overload takes no maxSpeed or deltaTime, which Unity's accepts; it always runs with
        /// unlimited speed and Time.deltaTime.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            Vector2 velocity = new Vector2(currentVelocity, 0);
            float next = Vector2.SmoothDamp(new Vector2(current, 0), new Vector2(target, 0), ref velocity, smoothTime).x;
            currentVelocity = velocity.x;
            return next;
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size => extents * 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public void Expand(float amount) => extents += new Vector3(amount, amount, amount) * 0.5f;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}
