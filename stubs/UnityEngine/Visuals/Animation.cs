// Stand-in for Unity's engine API (UnityEngine): Animator and its controllers, clips and state infos (state kept, no playback).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] {
            get => overrides.TryGetValue(name, out var c) ? c : null;
            set => overrides[name] = value;
        }
        public AnimationClip this[AnimationClip clip] {
            get => clip == null ? null : this[clip.name];
            set { if (clip != null) this[clip.name] = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_Length, m_Speed;
        internal bool m_Loop;
        public int fullPathHash => m_Hash;
        /// <summary>
        /// Fixed at 1 in this stub, as if every state had just finished; Unity reports elapsed time
        /// in state lengths, which grows past 1 for looping states.
        /// </summary>
        public float normalizedTime => 1f;
        public float length => m_Length;
        public float speed => m_Speed;
        public bool loop => m_Loop;
        public bool IsName(string name) => Animator.StringToHash(Animator.ShortName(name)) == m_Hash;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip c;
        internal float w;
        public AnimationClip clip => c;
        public float weight => w;
    }


    public class Animator : Behaviour
    {
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            unchecked {
                uint h = 2166136261u;
                foreach (char ch in name) { h ^= ch; h *= 16777619u; }
                return (int)h;
            }
        }

        internal static string ShortName(string n) => n != null && n.StartsWith("Base Layer.") ? n.Substring(11) : n;

        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, int> ints = new Dictionary<int, int>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        Dictionary<int, int> stateByLayer = new Dictionary<int, int>();
        Dictionary<int, string> stateNames = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A trigger is a bool that stays true until ResetTrigger, since nothing here runs
        /// transitions; in Unity a transition that fires consumes the trigger.
        /// </summary>
        public void SetTrigger(int id) => bools[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => bools[id] = false;
        public void SetBool(string name, bool v) => bools[StringToHash(name)] = v;
        public void SetBool(int id, bool v) => bools[id] = v;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;
        public void SetInteger(string name, int v) => ints[StringToHash(name)] = v;
        public void SetInteger(int id, int v) => ints[id] = v;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out var v) ? v : 0;
        public void SetFloat(string name, float v) => floats[StringToHash(name)] = v;
        public void SetFloat(int id, float v) => floats[id] = v;
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, unlike Unity, which
        /// moves the parameter toward it over dampTime.
        /// </summary>
        public void SetFloat(string name, float v, float dampTime, float deltaTime) => SetFloat(name, v);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int h = StringToHash(ShortName(stateName));
            stateNames[h] = stateName;
            Play(h, layer, normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => stateByLayer[layer < 0 ? 0 : layer] = stateNameHash;
        /// <summary>
        /// The duration is ignored and the state switches at once, unlike Unity, which blends from
        /// the old state over that time.
        /// </summary>
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer);
        public void CrossFade(int stateHash, float duration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateHash, layer);
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            stateByLayer.TryGetValue(layer, out int h);
            AnimationClip clip = FindClip(h);
            return new AnimatorStateInfo { m_Hash = h, m_Length = clip != null ? clip.length : 1f, m_Speed = speed, m_Loop = clip != null && clip.isLooping };
        }


        AnimationClip FindClip(int stateHash)
        {
            if (runtimeAnimatorController == null) return null;
            var clips = runtimeAnimatorController.clips;
            foreach (var c in clips) if (c != null && StringToHash(c.name) == stateHash) return c;
            return clips.Count > 0 ? clips[0] : null;
        }
    }

    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly List<AnimationClip> clipList = new List<AnimationClip>();
        string playing;
        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool isPlaying => playing != null;
        public bool Play() { playing = clip != null ? clip.name : ""; return true; }
        public bool Play(string animation) { playing = animation; return true; }
        public bool IsPlaying(string name) => playing == name;
        public void Stop() => playing = null;
        public void Stop(string name) { if (playing == name) playing = null; }
        public System.Collections.IEnumerator GetEnumerator() => clipList.GetEnumerator();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
