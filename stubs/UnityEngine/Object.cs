// Stand-in for the Unity engine (UnityEngine): Object (null-when-destroyed, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool IsDestroyed;
        internal bool IsPendingDestroy;
        public virtual string name { get; set; }

        public static bool operator ==(Object A, Object B)
        {
            bool ANull = ReferenceEquals(A, null) || A.IsDestroyed;
            bool BNull = ReferenceEquals(B, null) || B.IsDestroyed;
            if(ANull || BNull)
                return ANull == BNull;
            return ReferenceEquals(A, B);
        }

        public static bool operator !=(Object A, Object B) { return !(A == B); }
        public static implicit operator bool(Object O) { return O != null; }
        public override bool Equals(object O) { return O is Object Obj ? this == Obj : (O == null && IsDestroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns only the name, whereas Unity's Object.ToString adds the type in parentheses, as
        /// in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        /// Destroys at the end of the frame.
        public static void Destroy(Object Obj)
        {
            if(Obj == null || Obj.IsPendingDestroy)
                return;
            Obj.IsPendingDestroy = true;
            UnityPlayer.PendingDestroy.Add(Obj);
        }

        internal virtual void DestroyNow() { IsDestroyed = true; }

        /// <summary>
        /// Empty body, so nothing is marked, whereas Unity keeps the object alive across scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object Obj) { }

        public static T Instantiate<T>(T Original) where T : Object { return (T)Clone(Original, null, null, null); }
        public static T Instantiate<T>(T Original, Vector3 Position, Quaternion Rotation) where T : Object { return (T)Clone(Original, Position, Rotation, null); }
        public static T Instantiate<T>(T Original, Vector3 Position, Quaternion Rotation, Transform Parent) where T : Object { return (T)Clone(Original, Position, Rotation, Parent); }

        /// Clones a GameObject (or a component's GameObject) with its children and components, like Unity:
        /// serialized fields are copied, references into the cloned hierarchy point at the clones.
        static Object Clone(Object Original, Vector3? Position, Quaternion? Rotation, Transform Parent)
        {
            if(Original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject Source = Original is Component Comp ? Comp.gameObject : Original as GameObject;
            if(Source == null)
                return (Object)Original.MemberwiseClone();
            var Map = new Dictionary<Object, Object>();
            UnityPlayer.Cloning++;
            GameObject Root = CloneTree(Source, Map);
            Root.name = Source.name + "(Clone)";
            if(Parent != null)
                Root.transform.SetParent(Parent, Position.HasValue);
            if(Position.HasValue)
            {
                Root.transform.position = Position.Value;
                Root.transform.rotation = Rotation.Value;
            }
            foreach(var Pair in Map)
                if(Pair.Key is Component From && !(From is Transform))
                    CopyFields(From, (Component)Pair.Value, Map);
            UnityPlayer.Cloning--;
            Root.Wake();
            return Map[Original];
        }

        static GameObject CloneTree(GameObject Source, Dictionary<Object, Object> Map)
        {
            var Go = new GameObject(Source.name);
            Go.ActiveSelf = Source.activeSelf;
            Go.tag = Source.tag;
            Go.layer = Source.layer;
            Map[Source] = Go;
            Map[Source.transform] = Go.transform;
            Go.transform.localPosition = Source.transform.localPosition;
            Go.transform.localRotation = Source.transform.localRotation;
            Go.transform.localScale = Source.transform.localScale;
            foreach(Component C in Source.Components)
                if(!(C is Transform))
                    Map[C] = Go.AddComponent(C.GetType());
            foreach(Transform Child in Source.transform.Children)
                CloneTree(Child.gameObject, Map).transform.SetParent(Go.transform, false);
            return Go;
        }

        static void CopyFields(Component From, Component To, Dictionary<Object, Object> Map)
        {
            if(From is Behaviour B)
                ((Behaviour)To).Enabled = B.Enabled;
            Assembly Engine = typeof(Object).Assembly;
            for(Type T = From.GetType(); T != typeof(MonoBehaviour) && T != typeof(Behaviour) && T != typeof(Component); T = T.BaseType)
                foreach(FieldInfo F in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if(!F.IsInitOnly && (T.Assembly == Engine || (!F.IsDefined(typeof(NonSerializedAttribute)) && (F.IsPublic || F.IsDefined(typeof(SerializeField))) && IsSerializable(F.FieldType))))
                        F.SetValue(To, CopyValue(F.GetValue(From), Map));
        }

        static bool IsSerializable(Type T)
        {
            if(T.IsArray)
                return IsSerializable(T.GetElementType());
            if(T.IsGenericType && T.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(T.GetGenericArguments()[0]);
            return T.IsValueType || T == typeof(string) || typeof(Object).IsAssignableFrom(T) || (T.IsClass && T.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(T) && !typeof(IEnumerable).IsAssignableFrom(T));
        }

        static object CopyValue(object V, Dictionary<Object, Object> Map)
        {
            if(V == null || V is string || V.GetType().IsValueType)
                return V;
            if(V is Object O)
                return Map.TryGetValue(O, out Object To) ? To : O;
            if(V is Array A)
            {
                var Copy = (Array)A.Clone();
                for(int i = 0; i < Copy.Length; i++)
                    Copy.SetValue(CopyValue(Copy.GetValue(i), Map), i);
                return Copy;
            }
            Type T = V.GetType();
            if(T.IsGenericType && T.GetGenericTypeDefinition() == typeof(List<>))
            {
                var List = (IList)Activator.CreateInstance(T);
                foreach(object Item in (IList)V)
                    List.Add(CopyValue(Item, Map));
                return List;
            }
            if(!T.IsDefined(typeof(SerializableAttribute), false) || V is Delegate)
                return V;
            object Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(V, null);
            for(; T != null && T != typeof(object); T = T.BaseType)
                foreach(FieldInfo F in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    F.SetValue(Clone, CopyValue(F.GetValue(V), Map));
            return Clone;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
