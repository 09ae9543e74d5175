// Stand-in for the Unity engine (plain replacement; Unity cannot run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Plays nothing: it prints the start, pause, resume and stop of a sound and keeps the playing state,
    // which ends after the clip's length (divided by the pitch, in unscaled time) unless it loops.
    public sealed class AudioSource : Behaviour
    {
        bool m_playing, m_paused;
        float m_start, m_pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        // The playback position: kept while paused, 0 once stopped or ended.
        public float time => m_paused || isPlaying
            ? Math.Max(0f, (m_paused ? m_pausedAt : Time.realtimeSinceStartup) - m_start) * Math.Abs(pitch) % clip.length : 0f;
        public bool isPlaying => m_playing && !m_paused && clip != null && (loop || Time.realtimeSinceStartup - m_start < clip.length / Math.Abs(pitch));

        // As in Unity, Play on a paused source goes on from where it was paused.
        public void Play() { if (m_paused) UnPause(); else PlayDelayed(0f); }
        // The delay is in samples at 44.1 kHz.
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay)
        {
            m_playing = true; m_paused = false;
            m_start = Time.realtimeSinceStartup + delay;
            Say("play");
        }
        public void Stop() { if (isPlaying || m_paused) Say("stop"); m_playing = m_paused = false; }
        public void Pause() { if (isPlaying) { m_paused = true; m_pausedAt = Time.realtimeSinceStartup; Say("pause"); } }
        public void UnPause() { if (m_paused) { m_paused = false; m_start += Time.realtimeSinceStartup - m_pausedAt; Say("resume"); } }
        void Say(string what) { Debug.Log("[Audio] " + what + " " + (clip != null ? clip.name : name)); }
    }
}

namespace UnityEngine.Audio
{
    // Keeps the exposed parameters' values.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_values.TryGetValue(name, out value);
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name };
    }

    public class AudioMixerSnapshot : Object { }
}
