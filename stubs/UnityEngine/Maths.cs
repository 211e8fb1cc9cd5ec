// A stand-in for Unity's Vector3, Quaternion and Mathf, not Unity itself: the maths is handed to System.Numerics and System.Math.
using N = System.Numerics;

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

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);

        /// <summary>
        /// With a negative maxDistanceDelta and current equal to target, this stub gives NaN,
        /// unlike Unity, which returns target.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Quaternion
    {
        N.Quaternion q;

        public static Quaternion identity => N.Quaternion.Identity;

        public static implicit operator N.Quaternion(Quaternion r) => r.q;
        public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { q = q };
        public static Quaternion operator *(Quaternion a, Quaternion b) => a.q * b.q;
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation);

        public static Quaternion Inverse(Quaternion rotation) => N.Quaternion.Inverse(rotation);

        // The rotation that turns +z to forward, y staying up, as Unity's LookRotation.
        public static Quaternion LookRotation(Vector3 forward) =>
            N.Quaternion.CreateFromRotationMatrix(N.Matrix4x4.CreateWorld(N.Vector3.Zero, -(N.Vector3)forward, N.Vector3.UnitY));
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => System.Math.Max(a, b);
    }
}
