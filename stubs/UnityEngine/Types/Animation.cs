// Stand-in for the Unity engine's animation types (no Unity here): legacy Animation with its states and clips, Animator,
// AnimationCurve and ParticleSystem. Nothing is animated on screen; state times advance with the frame clock (Time.time)
// when read, so `isPlaying` turns false once a clip that does not loop has run its length.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        readonly Animation owner;
        float m_Time;
        float m_SyncedAt;
        bool m_Enabled;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;

        public bool enabled
        {
            get { Sync(); return m_Enabled; }
            set { Sync(); m_Enabled = value; }
        }

        public float time
        {
            get { Sync(); return m_Time; }
            set { Sync(); m_Time = value; }
        }

        public float normalizedTime
        {
            get { float len = length; return len > 0f ? time / len : 0f; }
            set { time = value * length; }
        }

        internal WrapMode EffectiveWrapMode
        {
            get
            {
                WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
                if (mode == WrapMode.Default && clip != null)
                    mode = clip.wrapMode;
                return mode;
            }
        }

        // Brings the state up to the current frame time.
        void Sync()
        {
            float now = Time.time;
            float delta = now - m_SyncedAt;
            m_SyncedAt = now;
            if (!m_Enabled || delta <= 0f)
                return;
            m_Time += delta * speed;
            WrapMode mode = EffectiveWrapMode;
            if ((mode == WrapMode.Once || mode == WrapMode.Default) && ((speed >= 0f && m_Time >= length) || (speed < 0f && m_Time <= 0f)))
            {
                // A clip that plays once stops at its end and rewinds, as the engine does.
                m_Enabled = false;
                m_Time = 0f;
            }
        }

        // Playing keeps the state's time, as the engine does (a clip that ended or was stopped is back at 0).
        internal void Start()
        {
            Sync();
            m_Enabled = true;
            weight = 1f;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip m_Clip;

        public WrapMode wrapMode;

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); }
        }

        public AnimationState this[string name] => GetState(name);

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in states)
                    if (state.enabled)
                        return true;
                return false;
            }
        }

        AnimationState GetState(string name)
        {
            foreach (AnimationState state in states)
                if (state.name == name)
                    return state;
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState(this, clip, newName));
        }

        public void RemoveClip(string clipName)
        {
            states.RemoveAll(s => s.name == clipName);
        }

        public AnimationClip GetClip(string name) => GetState(name)?.clip;

        public bool IsPlaying(string name)
        {
            AnimationState state = GetState(name);
            return state != null && state.enabled;
        }

        public bool Play() => m_Clip != null && Play(m_Clip.name);

        // Stops the other states and plays this one (there is one layer here).
        public bool Play(string animation)
        {
            AnimationState target = GetState(animation);
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState state in states)
                if (state != target)
                    state.enabled = false;
            target.Start();
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in states)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = GetState(name);
            if (state != null)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState state in states)
                state.time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState state = GetState(name);
            if (state != null)
                state.time = 0f;
        }

        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    // Without controllers every state is taken to last one second; the current state's time advances with the frame clock.
    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        int m_StateHash;
        float m_NormalizedTime;
        float m_SyncedAt;

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            // A stable 32-bit hash of the name (FNV-1a).
            uint hash = 2166136261;
            foreach (char c in name ?? string.Empty)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        void Sync()
        {
            float now = Time.time;
            if (enabled && now > m_SyncedAt)
                m_NormalizedTime += (now - m_SyncedAt) * speed / StateLength;
            m_SyncedAt = now;
        }

        /// <summary>
        /// The layer argument is ignored in this stub, which keeps one current state; in Unity,
        /// layer -1 plays the state on the first layer that has it, and any other value picks that
        /// layer.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Sync();
            m_StateHash = stateNameHash;
            m_NormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>
        /// layerIndex is ignored here, so every index reports the same state; Unity returns the
        /// state of the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            return new AnimatorStateInfo { normalizedTime = m_NormalizedTime, length = StateLength };
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } set { m_Keys = (Keyframe[])value.Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); } }

        // Hermite interpolation between the keys, clamped outside them.
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            if (time >= m_Keys[m_Keys.Length - 1].time)
                return m_Keys[m_Keys.Length - 1].value;
            int i = 1;
            while (m_Keys[i].time < time)
                i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            float t = (time - k0.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }

    public struct ParticleSystemMinMaxGradient
    {
        public Color color;
        public ParticleSystemMinMaxGradient(Color color) { this.color = color; }
        public static implicit operator ParticleSystemMinMaxGradient(Color color) => new ParticleSystemMinMaxGradient(color);
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// A new system starts stopped and stays so until Play is called; in Unity a system with
        /// playOnAwake set, which is the default, starts playing by itself when its object wakes.
        /// </summary>
        bool m_Playing;
        ParticleSystemMinMaxGradient m_StartColor = new ParticleSystemMinMaxGradient(Color.white);

        // A handle onto the system's settings, as in the engine: a struct whose setters change the system.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public ParticleSystemMinMaxGradient startColor
            {
                get { return system.m_StartColor; }
                set { system.m_StartColor = value; }
            }
        }

        public MainModule main => new MainModule(this);
        public bool isPlaying => m_Playing;

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }
}
