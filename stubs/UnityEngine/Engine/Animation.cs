// Stand-in for the Unity engine: Animator, AnimatorStateInfo, AnimationClip and RuntimeAnimatorController.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        [SerializeField] internal float m_Length;

        public float length { get { return m_Length; } }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] internal AnimationClip[] m_Clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return (AnimationClip[])m_Clips.Clone(); }
        }
    }

    /// <summary>The state a layer of an Animator is in.</summary>
    public struct AnimatorStateInfo
    {
        private int m_FullPath, m_Name, m_Tag;
        private float m_Length, m_NormalizedTime, m_Speed;
        private bool m_Loop;

        internal AnimatorStateInfo(int fullPath, int name, float length, float normalizedTime, float speed)
        {
            m_FullPath = fullPath; m_Name = name; m_Tag = 0;
            // The tag and loop flag are never taken from a state in this stub, so IsTag does not
            // reflect a state's tag and loop is always false, unlike Unity, which reports the
            // state's tag and whether its motion loops.
            m_Length = length; m_NormalizedTime = normalizedTime; m_Speed = speed; m_Loop = false;
        }

        /// <summary>Whether the state's name (or its layer-qualified path) is name.</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }

        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
        public float length { get { return m_Length; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }
    }

    /// <summary>
    /// Keeps its parameters and the state each layer was told to play (Play/CrossFade); the state's
    /// length is that of the controller's clip of the same name. Nothing is animated.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [NonSerialized] private Dictionary<int, float> m_Floats;
        [NonSerialized] private Dictionary<int, int> m_Ints;
        [NonSerialized] private Dictionary<int, bool> m_Bools;
        [NonSerialized] private Dictionary<int, string> m_States;
        [NonSerialized] private Dictionary<int, float> m_StateStart;

        private Dictionary<int, float> Floats { get { return m_Floats ?? (m_Floats = new Dictionary<int, float>()); } }
        private Dictionary<int, int> Ints { get { return m_Ints ?? (m_Ints = new Dictionary<int, int>()); } }
        private Dictionary<int, bool> Bools { get { return m_Bools ?? (m_Bools = new Dictionary<int, bool>()); } }
        private Dictionary<int, string> States { get { return m_States ?? (m_States = new Dictionary<int, string>()); } }
        private Dictionary<int, float> StateStart { get { return m_StateStart ?? (m_StateStart = new Dictionary<int, float>()); } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public bool isInitialized
        {
            get { return m_Controller != null && isActiveAndEnabled; }
        }

        /// <summary>Unity's parameter and state-name hash (CRC-32 of the UTF-8 name).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetFloat(string name, float value) { Floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { Floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return Floats.TryGetValue(id, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { Ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return Ints.TryGetValue(id, out v) ? v : 0; }

        public void SetBool(string name, bool value) { Bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return Bools.TryGetValue(id, out v) && v; }

        // A trigger is a bool that stays set until a transition (or ResetTrigger) uses it.
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            States[l] = stateName;
            float start = Time.time;
            if (!float.IsNegativeInfinity(normalizedTime))
                start -= normalizedTime * ClipLength(stateName) / Mathf.Max(0.0001f, Mathf.Abs(m_Speed));
            StateStart[l] = start;
        }

        /// <summary>
        /// The transition duration is ignored and the state switches at once, as with Play, while
        /// Unity blends from the current state over that duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

        /// <summary>Stops playback mode (recorder playback); the state machine keeps its state.</summary>
        public void StopPlayback() { }

        public void Stop()
        {
            States.Clear();
            StateStart.Clear();
        }

        private float ClipLength(string stateName)
        {
            if (m_Controller != null)
                foreach (AnimationClip clip in m_Controller.m_Clips)
                    if (clip != null && clip.name == stateName)
                        return clip.length;
            return 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state;
            // A layer that was never told to play gives an empty state with zero hashes, length
            // and time here, while Unity reports the controller's default state for that layer.
            if (!States.TryGetValue(layerIndex, out state))
                return new AnimatorStateInfo(0, 0, 0f, 0f, m_Speed);
            float length = ClipLength(state);
            float elapsed = (Time.time - StateStart[layerIndex]) * m_Speed;
            float normalized = length > 0f ? elapsed / length : 0f;
            // The full path is always built with Base Layer, even for other layers, so IsName with
            // another layer's qualified name fails here, while Unity qualifies the path with that
            // layer's own name.
            return new AnimatorStateInfo(StringToHash("Base Layer." + state), StringToHash(state), length, normalized, m_Speed);
        }
    }
}
