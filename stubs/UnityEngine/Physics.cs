// Stand-in for the Unity engine (UnityEngine): Physics (raycasts), colliders, Rigidbody, collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask Mask) { return Mask.value; }
        public static implicit operator LayerMask(int Value) { return new LayerMask { value = Value }; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public class Collision
    {
        /// The other collider.
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly List<Collider> Colliders = new List<Collider>();
        internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();

        public static bool Raycast(Ray R, out RaycastHit Hit, float MaxDistance = Mathf.Infinity, int LayerMask = DefaultRaycastLayers)
        {
            return Raycast(R.origin, R.direction, out Hit, MaxDistance, LayerMask);
        }

        /// Nearest hit of an enabled collider on an active object whose layer is in the mask.
        public static bool Raycast(Vector3 Origin, Vector3 Direction, out RaycastHit Hit, float MaxDistance = Mathf.Infinity, int LayerMask = DefaultRaycastLayers)
        {
            Hit = new RaycastHit { distance = MaxDistance };
            Direction = Direction.normalized;
            if(Direction == Vector3.zero)
                return false;
            foreach(Collider C in Colliders)
                if(C.IsLive && (LayerMask & (1 << C.gameObject.layer)) != 0 && C.Intersect(Origin, Direction, out float Distance, out Vector3 Normal) && Distance <= Hit.distance)
                    Hit = new RaycastHit { point = Origin + Direction * Distance, normal = Normal, distance = Distance, collider = C };
            return Hit.collider != null;
        }

        /// One fixed step: moves every awake body and pushes it out of the colliders it meets.
        internal static void Step(float Dt)
        {
            foreach(Rigidbody B in Bodies.ToArray())
                if(!B.IsDestroyed && B.gameObject.activeInHierarchy)
                    B.Step(Dt);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        internal override void Attach(GameObject Go)
        {
            base.Attach(Go);
            Physics.Colliders.Add(this);
        }

        internal override void OnDestroyed() { Physics.Colliders.Remove(this); }

        internal bool IsLive { get { return enabled && !IsDestroyed && gameObject.activeInHierarchy; } }

        /// Distance along a unit ray to where it enters the collider (a ray starting inside misses).
        internal virtual bool Intersect(Vector3 Origin, Vector3 Direction, out float Distance, out Vector3 Normal)
        {
            Distance = 0f;
            Normal = Vector3.zero;
            return false;
        }

        /// World-space axis-aligned bounds.
        internal virtual void GetBounds(out Vector3 Min, out Vector3 Max) { Min = Max = transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Intersect(Vector3 Origin, Vector3 Direction, out float Distance, out Vector3 Normal)
        {
            // The ray in the box's local space keeps its parameter as the world distance.
            Vector3 O = transform.InverseTransformPoint(Origin);
            Vector3 D = transform.InverseTransformPoint(Origin + Direction) - O;
            float Enter = float.NegativeInfinity, Exit = float.PositiveInfinity;
            int Axis = 0;
            float Side = 0f;
            Distance = 0f;
            Normal = Vector3.zero;
            for(int i = 0; i < 3; i++)
            {
                float Oi = i == 0 ? O.x : i == 1 ? O.y : O.z, Di = i == 0 ? D.x : i == 1 ? D.y : D.z;
                float Ci = i == 0 ? center.x : i == 1 ? center.y : center.z, Hi = (i == 0 ? size.x : i == 1 ? size.y : size.z) * 0.5f;
                if(Math.Abs(Di) < 1e-12f)
                {
                    if(Oi < Ci - Hi || Oi > Ci + Hi)
                        return false;
                    continue;
                }
                float T1 = (Ci - Hi - Oi) / Di, T2 = (Ci + Hi - Oi) / Di;
                if(T1 > T2)
                    (T1, T2) = (T2, T1);
                if(T1 > Enter)
                {
                    Enter = T1;
                    Axis = i;
                    Side = Di > 0f ? -1f : 1f;
                }
                Exit = Math.Min(Exit, T2);
            }
            if(Enter > Exit || Enter < 0f)
                return false;
            Vector3 S = transform.lossyScale;
            var Local = new Vector3(Axis == 0 ? Side / S.x : 0f, Axis == 1 ? Side / S.y : 0f, Axis == 2 ? Side / S.z : 0f);
            Normal = (transform.rotation * Local).normalized;
            Distance = Enter;
            return true;
        }

        internal override void GetBounds(out Vector3 Min, out Vector3 Max)
        {
            Min = Vector3.one * float.PositiveInfinity;
            Max = Vector3.one * float.NegativeInfinity;
            for(int i = 0; i < 8; i++)
            {
                Vector3 P = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f)));
                Min = new Vector3(Math.Min(Min.x, P.x), Math.Min(Min.y, P.y), Math.Min(Min.z, P.z));
                Max = new Vector3(Math.Max(Max.x, P.x), Math.Max(Max.y, P.y), Math.Max(Max.z, P.z));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 S = transform.lossyScale;
                return radius * Math.Max(Math.Abs(S.x), Math.Max(Math.Abs(S.y), Math.Abs(S.z)));
            }
        }

        internal override bool Intersect(Vector3 Origin, Vector3 Direction, out float Distance, out Vector3 Normal)
        {
            Vector3 C = transform.TransformPoint(center);
            float R = WorldRadius;
            Vector3 L = Origin - C;
            float B = Vector3.Dot(L, Direction), Q = L.sqrMagnitude - R * R, Disc = B * B - Q;
            Distance = -B - Mathf.Sqrt(Math.Max(Disc, 0f));
            Normal = (Origin + Direction * Distance - C).normalized;
            return Disc >= 0f && Q > 0f && Distance >= 0f;
        }

        internal override void GetBounds(out Vector3 Min, out Vector3 Max)
        {
            Vector3 C = transform.TransformPoint(center), R = Vector3.one * WorldRadius;
            Min = C - R;
            Max = C + R;
        }
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    /// A body moved by simple Euler steps in the fixed update.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// Radians per second about the world axes.
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        /// <summary>
        /// Stored but never read by the stepping in this stub, so bodies move in whole fixed steps;
        /// in Unity, Interpolate and Extrapolate smooth the rendered transform between physics
        /// steps.
        /// </summary>
        public RigidbodyInterpolation interpolation;
        Vector3 Force;
        bool Sleeping;
        readonly HashSet<Collider> Touching = new HashSet<Collider>();

        internal override void Attach(GameObject Go)
        {
            base.Attach(Go);
            Physics.Bodies.Add(this);
        }

        internal override void OnDestroyed() { Physics.Bodies.Remove(this); }

        public void MovePosition(Vector3 Position) { transform.position = Position; }
        public void MoveRotation(Quaternion Rotation) { transform.rotation = Rotation; }

        public void Sleep()
        {
            Sleeping = true;
            velocity = angularVelocity = Force = Vector3.zero;
        }

        /// A force over the next fixed step.
        public void AddForce(Vector3 Amount)
        {
            Sleeping = false;
            Force += Amount / mass;
        }

        public void AddRelativeForce(Vector3 Amount) { AddForce(transform.rotation * Amount); }

        /// A push away from Position, falling off linearly to nothing at Radius.
        public void AddExplosionForce(float Amount, Vector3 Position, float Radius)
        {
            Vector3 Away = transform.position - Position;
            float Distance = Away.magnitude;
            if(Distance > Radius)
                return;
            AddForce((Distance > 1e-5f ? Away / Distance : Vector3.up) * (Amount * (1f - Distance / Radius)));
        }

        internal void Step(float Dt)
        {
            if(isKinematic || Sleeping)
            {
                Force = Vector3.zero;
                return;
            }
            velocity += (Force + (useGravity ? Physics.gravity : Vector3.zero)) * Dt;
            Force = Vector3.zero;
            transform.position += velocity * Dt;
            float Angle = angularVelocity.magnitude * Dt * Mathf.Rad2Deg;
            if(Angle > 0f)
                transform.rotation = Quaternion.AngleAxis(Angle, angularVelocity) * transform.rotation;
            Collide();
        }

        /// Pushes this body out of the colliders it overlaps (bounds boxes, least-overlap axis) and
        /// sends OnCollisionEnter to both sides for each new contact.
        void Collide()
        {
            var Own = GetComponents<Collider>();
            var Now = new HashSet<Collider>();
            foreach(Collider Mine in Own)
            {
                if(!Mine.IsLive)
                    continue;
                foreach(Collider Other in Physics.Colliders.ToArray())
                {
                    if(!Other.IsLive || Array.IndexOf(Own, Other) >= 0)
                        continue;
                    Mine.GetBounds(out Vector3 AMin, out Vector3 AMax);
                    Other.GetBounds(out Vector3 BMin, out Vector3 BMax);
                    float Dx = Math.Min(AMax.x - BMin.x, BMax.x - AMin.x), Dy = Math.Min(AMax.y - BMin.y, BMax.y - AMin.y), Dz = Math.Min(AMax.z - BMin.z, BMax.z - AMin.z);
                    if(Dx <= 0f || Dy <= 0f || Dz <= 0f)
                        continue;
                    Now.Add(Other);
                    Vector3 Push = Dx < Dy && Dx < Dz ? new Vector3(AMin.x + AMax.x < BMin.x + BMax.x ? -Dx : Dx, 0f, 0f)
                        : Dy < Dz ? new Vector3(0f, AMin.y + AMax.y < BMin.y + BMax.y ? -Dy : Dy, 0f)
                        : new Vector3(0f, 0f, AMin.z + AMax.z < BMin.z + BMax.z ? -Dz : Dz);
                    transform.position += Push;
                    Vector3 Axis = Push.normalized;
                    float Into = Vector3.Dot(velocity, Axis);
                    if(Into < 0f)
                        velocity -= Axis * Into;
                    // Only OnCollisionEnter is sent, once for each new contact, whereas Unity also
                    // sends OnCollisionStay on every step that a contact lasts and OnCollisionExit
                    // when it ends.
                    if(!Touching.Contains(Other))
                    {
                        gameObject.SendMessage("OnCollisionEnter", new Collision { collider = Other });
                        Other.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = Mine });
                    }
                }
            }
            Touching.Clear();
            Touching.UnionWith(Now);
        }
    }
}
