// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string Name, params Type[] Types)
        {
            name = Name;
            transform = new Transform();
            transform.Attach(this);
            Components.Add(transform);
            UnityPlayer.Objects.Add(this);
            foreach(Type T in Types)
                AddComponent(T);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return ActiveSelf; } }
        public bool activeInHierarchy { get { return ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string Tag) { return tag == Tag; }

        public void SetActive(bool Value)
        {
            if(ActiveSelf == Value)
                return;
            ActiveSelf = Value;
            Wake();
        }

        /// Runs Awake/OnEnable/OnDisable over this hierarchy as its active state asks.
        internal void Wake()
        {
            foreach(Component C in Components.ToArray())
                C.Refresh();
            foreach(Transform Child in transform.Children.ToArray())
                Child.gameObject.Wake();
        }

        public Component AddComponent(Type T)
        {
            var C = (Component)Activator.CreateInstance(T, true);
            C.Attach(this);
            Components.Add(C);
            if(UnityPlayer.Cloning == 0)
                C.Refresh();
            return C;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type T)
        {
            foreach(Component C in Components)
                if(T.IsInstanceOfType(C) && !C.IsDestroyed)
                    return C;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            var List = new List<T>();
            foreach(Component C in Components)
                if(C is T Item && !C.IsDestroyed)
                    List.Add(Item);
            return List.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects in the chain are searched too, whereas Unity's GetComponentInParent
            // without includeInactive returns components only from active objects.
            for(Transform T2 = transform; T2 != null; T2 = T2.parent)
            {
                T Found = T2.gameObject.GetComponent<T>();
                if(Found != null)
                    return Found;
            }
            return default(T);
        }

        /// Calls the named method (public or private) on every MonoBehaviour of this object, if it is active.
        public void SendMessage(string MethodName, object Value = null, SendMessageOptions Options = SendMessageOptions.RequireReceiver)
        {
            if(!activeInHierarchy)
                return;
            // Options is never read, so a message that no script receives passes silently even
            // with RequireReceiver, where Unity logs an error.
            foreach(Component C in Components.ToArray())
                if(C is MonoBehaviour M && !M.IsDestroyed)
                    M.Call(MethodName, Value);
        }

        public void SendMessage(string MethodName, SendMessageOptions Options) { SendMessage(MethodName, null, Options); }

        public static GameObject Find(string Name)
        {
            foreach(GameObject Go in UnityPlayer.Objects)
                if(Go.name == Name && Go.activeInHierarchy && !Go.IsDestroyed)
                    return Go;
            return null;
        }

        internal override void DestroyNow()
        {
            if(IsDestroyed)
                return;
            foreach(Transform Child in transform.Children.ToArray())
                Child.gameObject.DestroyNow();
            foreach(Component C in Components.ToArray())
                if(C != transform)
                    C.DestroyNow();
            transform.SetParent(null, false);
            transform.IsDestroyed = true;
            UnityPlayer.Objects.Remove(this);
            IsDestroyed = true;
        }
    }
}
