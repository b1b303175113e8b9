// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject Owner;

        internal virtual void Attach(GameObject Go) { Owner = Go; }
        /// <summary>
        /// After the component is destroyed this still returns its former object; Unity throws a
        /// MissingReferenceException instead.
        /// </summary>
        public GameObject gameObject { get { return Owner; } }
        public Transform transform { get { return Owner.transform; } }
        public override string name { get { return Owner.name; } set { Owner.name = value; } }
        public string tag { get { return Owner.tag; } set { Owner.tag = value; } }
        public bool CompareTag(string Tag) { return Owner.tag == Tag; }
        public T GetComponent<T>() { return Owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return Owner.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return Owner.GetComponentInParent<T>(); }

        /// Brings the component's lifecycle in line with its object's active state.
        internal virtual void Refresh() { }

        internal virtual void OnDestroyed() { }

        internal override void DestroyNow()
        {
            // A Transform is left in place without a word here; Unity also refuses to destroy it
            // but logs an error.
            if(IsDestroyed || this is Transform)
                return;
            OnDestroyed();
            IsDestroyed = true;
            Owner.Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool Enabled = true;
        public bool enabled { get { return Enabled; } set { Enabled = value; Refresh(); } }
        public bool isActiveAndEnabled { get { return Enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> Methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal bool Awoken, Live, Started;

        internal override void Attach(GameObject Go)
        {
            base.Attach(Go);
            UnityPlayer.Behaviours.Add(this);
        }

        /// The named method, preferring the one that takes a value when one is given.
        internal static MethodInfo Find(Type T, string Name, bool WithValue = false)
        {
            if(Methods.TryGetValue((T, Name, WithValue), out MethodInfo M))
                return M;
            for(Type At = T; M == null && At != typeof(MonoBehaviour); At = At.BaseType)
                foreach(MethodInfo Candidate in At.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if(Candidate.Name == Name && Candidate.GetParameters().Length <= 1 && (M == null || Candidate.GetParameters().Length == (WithValue ? 1 : 0)))
                        M = Candidate;
            return Methods[(T, Name, WithValue)] = M;
        }

        /// Calls a message method by name (private too); a returned IEnumerator runs as a coroutine.
        internal bool Call(string Name, object Value = null)
        {
            MethodInfo M = Find(GetType(), Name, Value != null);
            if(M == null)
                return false;
            try
            {
                object Result = M.Invoke(this, M.GetParameters().Length == 0 ? null : new object[] { Value });
                if(Result is IEnumerator Routine)
                    StartCoroutine(Routine);
            }
            catch(TargetInvocationException E)
            {
                UnityPlayer.Report(E.InnerException);
            }
            return true;
        }

        internal override void Refresh()
        {
            if(!UnityPlayer.Loaded || IsDestroyed)
                return;
            bool Active = gameObject.activeInHierarchy;
            if(Active && !Awoken)
            {
                Awoken = true;
                Call("Awake");
            }
            bool Want = Active && Awoken && Enabled && !IsDestroyed;
            if(!Active)
                StopAllCoroutines();
            if(Want == Live)
                return;
            Live = Want;
            Call(Want ? "OnEnable" : "OnDisable");
        }

        internal override void OnDestroyed()
        {
            if(Live)
            {
                Live = false;
                Call("OnDisable");
            }
            if(Awoken)
                Call("OnDestroy");
            StopAllCoroutines();
            UnityPlayer.Behaviours.Remove(this);
        }

        public Coroutine StartCoroutine(IEnumerator Routine) { return UnityPlayer.StartRoutine(Routine, this); }

        public void StopCoroutine(Coroutine Routine)
        {
            if(Routine != null)
                Routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach(Coroutine C in UnityPlayer.Routines.ToArray())
                if(C.Owner == this)
                    C.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float Seconds;
        public WaitForSeconds(float Seconds) { this.Seconds = Seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float Seconds;
        public WaitForSecondsRealtime(float Seconds) { this.Seconds = Seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// A running coroutine: a stack of nested enumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done, AtEndOfFrame, Realtime;
        internal int ResumeFrame;
        internal float Until;
        internal Coroutine WaitingOn;

        internal void Stop()
        {
            Done = true;
            UnityPlayer.Routines.Remove(this);
        }

        internal bool IsDue(bool EndOfFrame)
        {
            if(EndOfFrame || AtEndOfFrame)
                return EndOfFrame && AtEndOfFrame;
            if(Time.frameCount < ResumeFrame || (WaitingOn != null && !WaitingOn.Done))
                return false;
            return (Realtime ? Time.realtimeSinceStartup : Time.time) >= Until - 1e-5f;
        }

        /// Runs the coroutine up to its next yield.
        internal void Advance()
        {
            while(!Done)
            {
                IEnumerator Top = Stack.Peek();
                bool More;
                try
                {
                    More = Top.MoveNext();
                }
                catch(Exception E)
                {
                    UnityPlayer.Report(E);
                    Stop();
                    return;
                }
                if(Done)
                    return;
                if(!More)
                {
                    Stack.Pop();
                    if(Stack.Count == 0)
                        Stop();
                    continue;
                }
                object Yielded = Top.Current;
                if(Yielded is IEnumerator Nested)
                {
                    Stack.Push(Nested);
                    continue;
                }
                ResumeFrame = Time.frameCount + 1;
                AtEndOfFrame = Yielded is WaitForEndOfFrame;
                WaitingOn = Yielded as Coroutine;
                Realtime = Yielded is WaitForSecondsRealtime;
                Until = Yielded is WaitForSeconds W ? Time.time + W.Seconds : Yielded is WaitForSecondsRealtime R ? Time.realtimeSinceStartup + R.Seconds : 0f;
                return;
            }
        }
    }
}
