// Stand-in for the Unity engine (UnityEngine): Time, Random, Debug.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double Now, Real, FixedNow;
        internal static float Delta, UnscaledDelta;
        internal static bool InFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 1f / 3f;
        public static float maximumParticleDeltaTime = 0.03f;
        public static int frameCount { get; internal set; }
        /// Inside FixedUpdate this is fixedDeltaTime, as in Unity.
        public static float deltaTime { get { return InFixed ? fixedDeltaTime : Delta; } }
        public static float unscaledDeltaTime { get { return UnscaledDelta; } }
        public static float time { get { return (float)(InFixed ? FixedNow : Now); } }
        public static float realtimeSinceStartup { get { return (float)Real; } }

        internal static void Reset()
        {
            Now = Real = FixedNow = 0;
            Delta = UnscaledDelta = 0f;
            InFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
            maximumParticleDeltaTime = 0.03f;
            frameCount = 0;
        }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0 here, and again on UnityPlayer.Reset, so every run draws the same numbers;
        /// Unity seeds its generator differently on each start.
        /// </summary>
        internal static System.Random Source = new System.Random(0);
        public static void InitState(int Seed) { Source = new System.Random(Seed); }
        /// Max is exclusive.
        public static int Range(int Min, int Max) { return Max <= Min ? Min : Source.Next(Min, Max); }
        /// Max is inclusive.
        public static float Range(float Min, float Max) { return Min + (Max - Min) * value; }
        public static float value { get { return (float)Source.Next(0, 16777217) / 16777216f; } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 P;
                do P = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while(P.magnitude > 1f);
                return P;
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 P;
                do P = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while(P.sqrMagnitude > 1f);
                return P;
            }
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// Writes to the console (standard error, so the host's screen output stays clean).
    public static class Debug
    {
        public static void Log(object Message, Object Context = null) { Console.Error.WriteLine(Message); }
        public static void LogWarning(object Message, Object Context = null) { Console.Error.WriteLine("Warning: " + Message); }
        public static void LogError(object Message, Object Context = null) { Console.Error.WriteLine("Error: " + Message); }
        public static void LogException(Exception E) { Console.Error.WriteLine("Exception: " + E); }
    }
}
