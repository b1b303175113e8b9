// Stand-in for the Unity engine (UnityEngine): the player loop and the host API (UnityPlayer).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// What the Unity player does for the host: wakes the scene and runs frames.
    public static class UnityPlayer
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        static readonly List<Action> NextFrame = new List<Action>();
        internal static bool Loaded;
        internal static int Cloning;
        /// Unscaled length of one Frame(), in seconds.
        public static float FrameTime = 1f / 30f;
        /// Exceptions thrown by scripts (logged and swallowed, as the Unity player does).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// Clears the scene and every static engine state.
        public static void Reset()
        {
            foreach(GameObject Go in Objects)
            {
                Go.IsDestroyed = true;
                foreach(Component C in Go.Components)
                    C.IsDestroyed = true;
            }
            Objects.Clear();
            Behaviours.Clear();
            Routines.Clear();
            PendingDestroy.Clear();
            NextFrame.Clear();
            Exceptions.Clear();
            Loaded = false;
            Cloning = 0;
            FrameTime = 1f / 30f;
            Time.Reset();
            Random.Source = new System.Random(0);
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Handheld.VibrateCount = 0;
            TouchScreenKeyboard.Current = null;
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            Physics.Colliders.Clear();
            Physics.Bodies.Clear();
            RenderSettings.ambientSkyColor = RenderSettings.ambientEquatorColor = RenderSettings.ambientGroundColor = new Color(0.5f, 0.5f, 0.5f);
        }

        /// Wakes every GameObject made so far: Awake on active objects, then OnEnable.
        public static void LoadScene()
        {
            Loaded = true;
            foreach(MonoBehaviour B in Behaviours.ToArray())
                if(!B.Awoken && !B.IsDestroyed && B.gameObject.activeInHierarchy)
                {
                    B.Awoken = true;
                    B.Call("Awake");
                }
            foreach(MonoBehaviour B in Behaviours.ToArray())
                B.Refresh();
        }

        /// Runs Work at the start of the next frame (as a service's answers reach the main thread).
        internal static void Later(Action Work)
        {
            NextFrame.Add(Work);
        }

        /// Runs one frame of FrameTime: what was left for it, FixedUpdate steps, Update, coroutines, LateUpdate, end of frame.
        public static void Frame()
        {
            Action[] Due = NextFrame.ToArray();
            NextFrame.Clear();
            foreach(Action Work in Due)
            {
                try
                {
                    Work();
                }
                catch(Exception E)
                {
                    Report(E);
                }
            }
            RunStarts();
            Time.frameCount++;
            Time.UnscaledDelta = FrameTime;
            Time.Real += FrameTime;
            Time.Delta = Math.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.Now += Time.Delta;
            Time.InFixed = true;
            while(Time.fixedDeltaTime > 0f && Time.FixedNow + Time.fixedDeltaTime <= Time.Now + 1e-6)
            {
                Time.FixedNow += Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.InFixed = false;
            RunStarts();
            Send("Update");
            RunRoutines(false);
            Send("LateUpdate");
            RunRoutines(true);
            Input.EndFrame();
            foreach(Object O in PendingDestroy.ToArray())
                O.DestroyNow();
            PendingDestroy.Clear();
        }

        /// Runs frames for Seconds of unscaled time.
        public static void Run(float Seconds)
        {
            for(int i = (int)Math.Ceiling(Seconds / FrameTime - 1e-4); i > 0; i--)
                Frame();
        }

        /// Finds a GameObject by name, active or not; the first that Match accepts, if given.
        public static GameObject FindAny(string Name, Predicate<GameObject> Match = null)
        {
            foreach(GameObject Go in Objects)
                if(Go.name == Name && (Match == null || Match(Go)))
                    return Go;
            return null;
        }

        /// Sends a message (as the player sends OnApplicationPause or OnApplicationQuit) to every script on an active object.
        public static void SendToAll(string Message, object Value = null)
        {
            foreach(MonoBehaviour B in Behaviours.ToArray())
                if(!B.IsDestroyed && B.gameObject.activeInHierarchy)
                    B.Call(Message, Value);
        }

        static void RunStarts()
        {
            foreach(MonoBehaviour B in Behaviours.ToArray())
                if(B.Live && !B.Started && !B.IsDestroyed)
                {
                    B.Started = true;
                    B.Call("Start");
                }
        }

        static void Send(string Message)
        {
            foreach(MonoBehaviour B in Behaviours.ToArray())
                if(B.Live && B.Started && !B.IsDestroyed)
                    B.Call(Message);
        }

        static void RunRoutines(bool EndOfFrame)
        {
            foreach(Coroutine C in Routines.ToArray())
                if(!C.Done && C.IsDue(EndOfFrame))
                    C.Advance();
        }

        internal static Coroutine StartRoutine(IEnumerator Routine, MonoBehaviour Owner)
        {
            var C = new Coroutine { Owner = Owner };
            C.Stack.Push(Routine);
            Routines.Add(C);
            C.Advance();
            return C;
        }

        internal static void Report(Exception E)
        {
            Exceptions.Add(E);
            Debug.LogException(E);
        }
    }
}
