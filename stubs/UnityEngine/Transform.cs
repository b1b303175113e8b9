// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local and world placement).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform Parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return Parent; } set { SetParent(value, true); } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int Index) { return Children[Index]; }

        /// <summary>
        /// This stub has no check against putting a transform under itself or one of its own
        /// children, which Unity refuses.
        /// </summary>
        public void SetParent(Transform NewParent, bool WorldPositionStays = true)
        {
            Vector3 Pos = position;
            Quaternion Rot = rotation;
            Vector3 Scale = lossyScale;
            bool WasActive = gameObject.activeInHierarchy;
            if(Parent != null)
                Parent.Children.Remove(this);
            Parent = NewParent;
            if(Parent != null)
                Parent.Children.Add(this);
            if(WorldPositionStays)
            {
                position = Pos;
                rotation = Rot;
                Vector3 P = Parent == null ? Vector3.one : Parent.lossyScale;
                localScale = new Vector3(Scale.x / P.x, Scale.y / P.y, Scale.z / P.z);
            }
            if(WasActive != gameObject.activeInHierarchy && !IsDestroyed && UnityPlayer.Cloning == 0)
                gameObject.Wake();
        }

        public Transform Find(string Path)
        {
            Transform At = this;
            foreach(string Name in Path.Split('/'))
            {
                Transform Next = null;
                foreach(Transform Child in At.Children)
                    if(Child.name == Name)
                    {
                        Next = Child;
                        break;
                    }
                if(Next == null)
                    return null;
                At = Next;
            }
            return At;
        }

        public Vector3 lossyScale { get { return Parent == null ? localScale : Vector3.Scale(Parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return Parent == null ? localPosition : Parent.TransformPoint(localPosition); }
            set { localPosition = Parent == null ? value : Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
            set { localRotation = Quaternion.Normalized(Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 P)
        {
            P = localPosition + localRotation * Vector3.Scale(localScale, P);
            return Parent == null ? P : Parent.TransformPoint(P);
        }

        public Vector3 InverseTransformPoint(Vector3 P)
        {
            if(Parent != null)
                P = Parent.InverseTransformPoint(P);
            P = Quaternion.Inverse(localRotation) * (P - localPosition);
            return new Vector3(P.x / localScale.x, P.y / localScale.y, P.z / localScale.z);
        }

        public void Rotate(Vector3 Euler, Space RelativeTo = Space.Self)
        {
            Quaternion Q = Quaternion.Euler(Euler);
            if(RelativeTo == Space.Self)
                localRotation = localRotation * Q;
            else
                rotation = Q * rotation;
        }
    }
}
