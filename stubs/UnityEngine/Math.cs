// Stand-in for the Unity engine (UnityEngine): vectors, Quaternion, Matrix4x4, Mathf, Color, Rect, Ray.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        /// <summary>
        /// Internal here, so code outside this assembly cannot reach it or Rad2Deg; Unity's
        /// Mathf.Deg2Rad and Mathf.Rad2Deg are public constants.
        /// </summary>
        internal const float Deg2Rad = (float)Math.PI / 180f;
        internal const float Rad2Deg = 180f / (float)Math.PI;
        public static float Abs(float V) { return Math.Abs(V); }
        public static float Min(float A, float B) { return A < B ? A : B; }
        public static float Max(float A, float B) { return A > B ? A : B; }
        public static int Min(int A, int B) { return A < B ? A : B; }
        /// <summary>
        /// Internal in this stub, whereas Unity's Mathf.Sqrt is public.
        /// </summary>
        internal static float Sqrt(float V) { return (float)Math.Sqrt(V); }
        public static float Clamp(float V, float Min, float Max) { return V < Min ? Min : V > Max ? Max : V; }
        public static int Clamp(int V, int Min, int Max) { return V < Min ? Min : V > Max ? Max : V; }
        public static float Clamp01(float V) { return Clamp(V, 0f, 1f); }
        public static float Lerp(float A, float B, float T) { return A + (B - A) * Clamp01(T); }
        public static float InverseLerp(float A, float B, float V) { return A == B ? 0f : Clamp01((V - A) / (B - A)); }
        /// Rounds half to even, as Unity does.
        public static float Round(float V) { return (float)Math.Round(V); }
        public static int RoundToInt(float V) { return (int)Math.Round(V); }
        public static int FloorToInt(float V) { return (int)Math.Floor(V); }
        public static bool Approximately(float A, float B) { return Math.Abs(B - A) < Math.Max(1e-6f * Math.Max(Math.Abs(A), Math.Abs(B)), 1.1e-44f); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float X, float Y) { x = X; y = Y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
        public static float Distance(Vector2 A, Vector2 B) { return (A - B).magnitude; }
        public static Vector2 operator +(Vector2 A, Vector2 B) { return new Vector2(A.x + B.x, A.y + B.y); }
        public static Vector2 operator -(Vector2 A, Vector2 B) { return new Vector2(A.x - B.x, A.y - B.y); }
        public static Vector2 operator *(Vector2 A, float S) { return new Vector2(A.x * S, A.y * S); }
        public static implicit operator Vector3(Vector2 V) { return new Vector3(V.x, V.y, 0f); }
        public static implicit operator Vector2(Vector3 V) { return new Vector2(V.x, V.y); }
        public override string ToString() { return $"({x:F1}, {y:F1})"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float X, float Y, float Z = 0f) { x = X; y = Y; z = Z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { float M = magnitude; return M > 1e-5f ? this / M : zero; } }
        public static float Dot(Vector3 A, Vector3 B) { return A.x * B.x + A.y * B.y + A.z * B.z; }
        public static Vector3 Cross(Vector3 A, Vector3 B) { return new Vector3(A.y * B.z - A.z * B.y, A.z * B.x - A.x * B.z, A.x * B.y - A.y * B.x); }
        public static Vector3 Scale(Vector3 A, Vector3 B) { return new Vector3(A.x * B.x, A.y * B.y, A.z * B.z); }
        public static float Distance(Vector3 A, Vector3 B) { return (A - B).magnitude; }
        public static Vector3 Lerp(Vector3 A, Vector3 B, float T) { T = Mathf.Clamp01(T); return A + (B - A) * T; }
        public static Vector3 MoveTowards(Vector3 Current, Vector3 Target, float MaxDelta)
        {
            Vector3 D = Target - Current;
            float M = D.magnitude;
            return M <= MaxDelta || M == 0f ? Target : Current + D / M * MaxDelta;
        }
        public static Vector3 operator +(Vector3 A, Vector3 B) { return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z); }
        public static Vector3 operator -(Vector3 A, Vector3 B) { return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z); }
        public static Vector3 operator -(Vector3 A) { return new Vector3(-A.x, -A.y, -A.z); }
        public static Vector3 operator *(Vector3 A, float S) { return new Vector3(A.x * S, A.y * S, A.z * S); }
        public static Vector3 operator /(Vector3 A, float S) { return new Vector3(A.x / S, A.y / S, A.z / S); }
        public static bool operator ==(Vector3 A, Vector3 B) { return (A - B).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 A, Vector3 B) { return !(A == B); }
        public override bool Equals(object O) { return O is Vector3 V && x == V.x && y == V.y && z == V.z; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }
        public override string ToString() { return $"({x:F1}, {y:F1}, {z:F1})"; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float X, float Y, float Z, float W) { x = X; y = Y; z = Z; w = W; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float X, float Y, float Z, float W) { x = X; y = Y; z = Z; w = W; }
        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion operator *(Quaternion A, Quaternion B)
        {
            return new Quaternion(
                A.w * B.x + A.x * B.w + A.y * B.z - A.z * B.y,
                A.w * B.y - A.x * B.z + A.y * B.w + A.z * B.x,
                A.w * B.z + A.x * B.y - A.y * B.x + A.z * B.w,
                A.w * B.w - A.x * B.x - A.y * B.y - A.z * B.z);
        }

        /// Rotates V: q v q^-1 for a unit quaternion.
        public static Vector3 operator *(Quaternion Q, Vector3 V)
        {
            var U = new Vector3(Q.x, Q.y, Q.z);
            Vector3 T = Vector3.Cross(U, V) * 2f;
            return V + T * Q.w + Vector3.Cross(U, T);
        }

        public static bool operator ==(Quaternion A, Quaternion B) { return Math.Abs(Dot(A, B)) > 0.999999f; }
        public static bool operator !=(Quaternion A, Quaternion B) { return !(A == B); }
        /// <summary>
        /// Equals here uses the tolerant == test, so nearly equal rotations count as equal, while
        /// Unity's Quaternion.Equals compares the four components exactly; because of this
        /// tolerance, GetHashCode gives 0 for every quaternion.
        /// </summary>
        public override bool Equals(object O) { return O is Quaternion Q && this == Q; }
        public override int GetHashCode() { return 0; }

        static float Dot(Quaternion A, Quaternion B) { return A.x * B.x + A.y * B.y + A.z * B.z + A.w * B.w; }
        public static Quaternion Inverse(Quaternion Q) { return new Quaternion(-Q.x, -Q.y, -Q.z, Q.w); }

        /// <summary>
        /// Internal in this stub, whereas Unity exposes normalisation publicly through
        /// Quaternion.Normalize and the normalized property.
        /// </summary>
        internal static Quaternion Normalized(Quaternion Q)
        {
            float M = Mathf.Sqrt(Dot(Q, Q));
            return M < 1e-6f ? identity : new Quaternion(Q.x / M, Q.y / M, Q.z / M, Q.w / M);
        }

        public static Quaternion AngleAxis(float Angle, Vector3 Axis)
        {
            Axis = Axis.normalized;
            double Half = Angle * Mathf.Deg2Rad * 0.5;
            float S = (float)Math.Sin(Half);
            return new Quaternion(Axis.x * S, Axis.y * S, Axis.z * S, (float)Math.Cos(Half));
        }

        /// Unity's order: about z, then x, then y (each about the fixed axes).
        public static Quaternion Euler(float X, float Y, float Z) { return AngleAxis(Y, Vector3.up) * AngleAxis(X, Vector3.right) * AngleAxis(Z, Vector3.forward); }
        public static Quaternion Euler(Vector3 E) { return Euler(E.x, E.y, E.z); }

        public Vector3 eulerAngles
        {
            get
            {
                // Rotation matrix terms of R = Ry * Rx * Rz.
                float M02 = 2f * (x * z + y * w), M22 = 1f - 2f * (x * x + y * y);
                float M10 = 2f * (x * y + z * w), M11 = 1f - 2f * (x * x + z * z), M12 = 2f * (y * z - x * w);
                float M00 = 1f - 2f * (y * y + z * z), M20 = 2f * (x * z - y * w);
                float Ex = (float)Math.Asin(Mathf.Clamp(-M12, -1f, 1f)), Ey, Ez;
                if(Math.Abs(M12) < 0.99999f)
                {
                    Ey = Atan2(M02, M22);
                    Ez = Atan2(M10, M11);
                }
                else
                {
                    Ey = Atan2(-M20, M00);
                    Ez = 0f;
                }
                return new Vector3(Wrap(Ex * Mathf.Rad2Deg), Wrap(Ey * Mathf.Rad2Deg), Wrap(Ez * Mathf.Rad2Deg));
            }
            set { this = Euler(value); }
        }

        static float Atan2(float Y, float X) { return (float)Math.Atan2(Y, X); }
        static float Wrap(float A) { A %= 360f; return A < 0f ? A + 360f : A; }

        public static Quaternion LookRotation(Vector3 Forward) { return LookRotation(Forward, Vector3.up); }

        public static Quaternion LookRotation(Vector3 Forward, Vector3 Up)
        {
            Vector3 Z = Forward.normalized;
            // A zero forward vector gives identity silently here; Unity also returns identity but
            // logs that the look rotation viewing vector is zero.
            if(Z == Vector3.zero)
                return identity;
            Vector3 X = Vector3.Cross(Up, Z).normalized;
            if(X == Vector3.zero)
                return FromToRotation(Vector3.forward, Z);
            Vector3 Y = Vector3.Cross(Z, X);
            // Columns X, Y, Z form the rotation matrix; convert it to a quaternion.
            float Trace = X.x + Y.y + Z.z;
            Quaternion Q;
            if(Trace > 0f)
            {
                float S = Mathf.Sqrt(Trace + 1f) * 2f;
                Q = new Quaternion((Y.z - Z.y) / S, (Z.x - X.z) / S, (X.y - Y.x) / S, 0.25f * S);
            }
            else if(X.x > Y.y && X.x > Z.z)
            {
                float S = Mathf.Sqrt(1f + X.x - Y.y - Z.z) * 2f;
                Q = new Quaternion(0.25f * S, (Y.x + X.y) / S, (Z.x + X.z) / S, (Y.z - Z.y) / S);
            }
            else if(Y.y > Z.z)
            {
                float S = Mathf.Sqrt(1f + Y.y - X.x - Z.z) * 2f;
                Q = new Quaternion((Y.x + X.y) / S, 0.25f * S, (Z.y + Y.z) / S, (Z.x - X.z) / S);
            }
            else
            {
                float S = Mathf.Sqrt(1f + Z.z - X.x - Y.y) * 2f;
                Q = new Quaternion((Z.x + X.z) / S, (Z.y + Y.z) / S, 0.25f * S, (X.y - Y.x) / S);
            }
            return Normalized(Q);
        }

        public static Quaternion FromToRotation(Vector3 From, Vector3 To)
        {
            Vector3 Axis = Vector3.Cross(From, To);
            float Angle = (float)Math.Acos(Mathf.Clamp(Vector3.Dot(From.normalized, To.normalized), -1f, 1f)) * Mathf.Rad2Deg;
            if(Axis.sqrMagnitude < 1e-12f)
            {
                if(Angle < 90f)
                    return identity;
                Axis = Vector3.Cross(From, Vector3.right);
                if(Axis.sqrMagnitude < 1e-12f)
                    Axis = Vector3.Cross(From, Vector3.up);
            }
            return AngleAxis(Angle, Axis);
        }

        /// Normalised linear blend along the shorter way.
        public static Quaternion Lerp(Quaternion A, Quaternion B, float T)
        {
            T = Mathf.Clamp01(T);
            float Sign = Dot(A, B) < 0f ? -1f : 1f;
            return Normalized(new Quaternion(A.x + (Sign * B.x - A.x) * T, A.y + (Sign * B.y - A.y) * T, A.z + (Sign * B.z - A.z) * T, A.w + (Sign * B.w - A.w) * T));
        }

        public override string ToString() { return $"({x:F5}, {y:F5}, {z:F5}, {w:F5})"; }
    }

    /// An affine matrix: a 3x3 part A (row-major) and a translation T.
    public struct Matrix4x4
    {
        float[] A;
        Vector3 T;

        public static Matrix4x4 TRS(Vector3 Pos, Quaternion Rot, Vector3 Scale)
        {
            Vector3 X = Rot * new Vector3(Scale.x, 0f, 0f), Y = Rot * new Vector3(0f, Scale.y, 0f), Z = Rot * new Vector3(0f, 0f, Scale.z);
            return new Matrix4x4 { A = new[] { X.x, Y.x, Z.x, X.y, Y.y, Z.y, X.z, Y.z, Z.z }, T = Pos };
        }

        /// A zero matrix (the default) gives zero.
        public Vector3 MultiplyVector(Vector3 V)
        {
            return A == null ? Vector3.zero : new Vector3(A[0] * V.x + A[1] * V.y + A[2] * V.z, A[3] * V.x + A[4] * V.y + A[5] * V.z, A[6] * V.x + A[7] * V.y + A[8] * V.z);
        }

        /// The 3x3 part inverted by its adjugate; a singular matrix gives zero.
        public Matrix4x4 inverse
        {
            get
            {
                if(A == null)
                    return this;
                float[] M = A;
                var I = new[] { M[4] * M[8] - M[5] * M[7], M[2] * M[7] - M[1] * M[8], M[1] * M[5] - M[2] * M[4],
                    M[5] * M[6] - M[3] * M[8], M[0] * M[8] - M[2] * M[6], M[2] * M[3] - M[0] * M[5],
                    M[3] * M[7] - M[4] * M[6], M[1] * M[6] - M[0] * M[7], M[0] * M[4] - M[1] * M[3] };
                float Det = M[0] * I[0] + M[1] * I[3] + M[2] * I[6];
                if(Math.Abs(Det) < 1e-12f)
                    return new Matrix4x4();
                for(int i = 0; i < 9; i++)
                    I[i] /= Det;
                var Result = new Matrix4x4 { A = I };
                Result.T = -Result.MultiplyVector(T);
                return Result;
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float R, float G, float B, float A = 1f) { r = R; g = G; b = B; a = A; }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color Lerp(Color A, Color B, float T)
        {
            T = Mathf.Clamp01(T);
            return new Color(A.r + (B.r - A.r) * T, A.g + (B.g - A.g) * T, A.b + (B.b - A.b) * T, A.a + (B.a - A.a) * T);
        }
        public static Color operator *(Color C, float S) { return new Color(C.r * S, C.g * S, C.b * S, C.a * S); }
        public override string ToString() { return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float X, float Y, float Width, float Height) { x = X; y = Y; width = Width; height = Height; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 Origin, Vector3 Direction) { origin = Origin; direction = Direction.normalized; }
    }
}
