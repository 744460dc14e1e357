// Stand-in for the Unity engine: AudioClip, AudioSource, AudioListener and Microphone.
using System;

namespace UnityEngine
{
    /// <summary>Sample data held in memory (interleaved floats).</summary>
    public sealed class AudioClip : Object
    {
        [NonSerialized] private float[] m_Data = new float[0];
        [NonSerialized] private int m_Channels = 1;
        [NonSerialized] private int m_Frequency = 44100;

        public int samples { get { return m_Channels > 0 ? m_Data.Length / m_Channels : 0; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public float length { get { return m_Frequency > 0 ? (float)samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_Channels = Math.Max(1, channels);
            clip.m_Frequency = frequency;
            clip.m_Data = new float[Math.Max(0, lengthSamples) * clip.m_Channels];
            return clip;
        }

        /// <summary>Copies samples from offsetSamples on into data (wrapping at the end, as Unity does).</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (m_Data.Length == 0) return false;
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++)
                data[i] = m_Data[(start + i) % m_Data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data.Length == 0) return false;
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++)
                m_Data[(start + i) % m_Data.Length] = data[i];
            return true;
        }
    }

    /// <summary>Holds its clip and settings; Play starts the clip's time, which runs out after its length unless looping. No sound is made.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        [NonSerialized] private float m_StartTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (!m_Playing || m_Clip == null) return 0f;
                float t = (Time.time - m_StartTime) * Mathf.Abs(m_Pitch);
                return m_Loop && m_Clip.length > 0f ? t % m_Clip.length : Mathf.Min(t, m_Clip.length);
            }
            set { m_StartTime = Time.time - value / Mathf.Max(0.0001f, Mathf.Abs(m_Pitch)); }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || m_Clip == null) return false;
                if (m_Loop) return true;
                if ((Time.time - m_StartTime) * Mathf.Abs(m_Pitch) >= m_Clip.length) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled) return;
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.time;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// The body is empty, so no clip is played and neither isPlaying nor time changes, while
        /// Unity plays the clip on this source scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_Paused || !isPlaying) return;
            m_Paused = true;
            m_StartTime = Time.time - m_StartTime;   // holds the elapsed time while paused
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime = Time.time - m_StartTime;
        }
    }

    /// <summary>The ears of the scene; the global volume and pause state.</summary>
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>This machine has no recording device: devices is empty and nothing records.</summary>
    public static class Microphone
    {
        public static string[] devices
        {
            get { return new string[0]; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            Debug.LogError("Microphone.Start: no recording device");
            return null;
        }

        public static void End(string deviceName) { }

        public static bool IsRecording(string deviceName)
        {
            return false;
        }

        public static int GetPosition(string deviceName)
        {
            return 0;
        }
    }
}
