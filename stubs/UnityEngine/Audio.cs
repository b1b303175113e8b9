// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources, clips, listener, mixer (state only, nothing is heard).
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// Seconds.
        public float length;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// Plays while its clip lasts (clip length over pitch; a looping clip until stopped); with no clip it plays nothing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioMixerGroup outputAudioMixerGroup;
        float EndTime, PausedAt;
        bool Playing, Paused;

        public bool isPlaying { get { return Playing && !Paused && (loop || Time.time < EndTime); } }

        public void Play()
        {
            Paused = false;
            Playing = clip != null;
            EndTime = Time.time + (clip == null ? 0f : clip.length / System.Math.Max(System.Math.Abs(pitch), 0.01f));
        }

        public void PlayOneShot(AudioClip Clip, float VolumeScale = 1f)
        {
            if(Clip == null)
                return;
            float End = Time.time + Clip.length / System.Math.Max(System.Math.Abs(pitch), 0.01f);
            if(!isPlaying || End > EndTime)
                EndTime = End;
            Playing = true;
            Paused = false;
        }

        public void Stop() { Playing = Paused = false; }

        public void Pause()
        {
            if(Paused)
                return;
            Paused = true;
            PausedAt = Time.time;
        }

        public void UnPause()
        {
            if(!Paused)
                return;
            Paused = false;
            EndTime += Time.time - PausedAt;
        }
    }

    public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    /// Keeps exposed parameters (dB values).
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> Values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is kept and true comes back every time; Unity returns false when the mixer
        /// exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string Name, float Value)
        {
            Values[Name] = Value;
            return true;
        }

        /// <summary>
        /// Only values set through SetFloat are found here, while Unity also reads exposed
        /// parameters that were never set.
        /// </summary>
        public bool GetFloat(string Name, out float Value) { return Values.TryGetValue(Name, out Value); }
    }
}
