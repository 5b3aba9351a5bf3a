// Stand-in for the Unity engine: audio (silent; play state and settings are kept) and particle systems (not drawn).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;
        double startedAt = double.NaN;
        // Playing lasts the clip's length in simulated time (forever when looping or the clip has no length).
        public bool isPlaying
        {
            get
            {
                if (double.IsNaN(startedAt) || !isActiveAndEnabled) return false;
                if (loop || clip == null || clip.length <= 0) return true;
                return (EngineCore.time - startedAt) * Math.Abs(pitch) < clip.length;
            }
        }
        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { startedAt = EngineCore.time; }
        public void Stop() { startedAt = double.NaN; }
    }
    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f, startSpeed = 5f, startSize = 1f, startLifetime = 5f;
        public bool enableEmission = true;
        bool playing;
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        // Like Unity, Play and Stop also apply to the child particle systems.
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
    }
}
