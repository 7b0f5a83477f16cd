// Stand-in for Unity's engine API (UnityEngine): AnimationCurve, Keyframe, Gradient and its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; inWeight = outWeight = 1f / 3f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value) { this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> keyList = new List<Keyframe>();
        public WrapMode preWrapMode = WrapMode.ClampForever, postWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys {
            get => keyList.ToArray();
            set { keyList.Clear(); if (value != null) keyList.AddRange(value); keyList.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => keyList.Count;
        public Keyframe this[int i] => keyList[i];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe k)
        {
            int i = 0;
            while (i < keyList.Count && keyList[i].time < k.time) i++;
            if (i < keyList.Count && keyList[i].time == k.time) return -1;
            keyList.Insert(i, k);
            return i;
        }

        /// <summary>
        /// The key weights are never read, so every key evaluates as a plain Hermite curve; Unity
        /// applies inWeight and outWeight when a key's weighted mode is on, and this stub has no
        /// such mode.
        /// </summary>
        public float Evaluate(float t)
        {
            int n = keyList.Count;
            if (n == 0) return 0f;
            if (n == 1) return keyList[0].value;
            float t0 = keyList[0].time, t1 = keyList[n - 1].time, len = t1 - t0;
            if (t < t0) t = Wrap(preWrapMode, t, t0, len);
            else if (t > t1) t = Wrap(postWrapMode, t, t0, len);
            if (t <= t0) return keyList[0].value;
            if (t >= t1) return keyList[n - 1].value;
            int i = 1;
            while (keyList[i].time < t) i++;
            Keyframe a = keyList[i - 1], b = keyList[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
        static float Wrap(WrapMode m, float t, float t0, float len)
        {
            if (len <= 0f) return t0;
            if (m == WrapMode.Loop) return t0 + Mathf.Repeat(t - t0, len);
            if (m == WrapMode.PingPong) return t0 + Mathf.PingPong(t - t0, len);
            return t;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tan = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tan), new Keyframe(timeEnd, valueEnd, tan, 0f));
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public enum GradientMode { Blend = 0, Fixed = 1, PerceptualBlend = 2 }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] ck = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] ak = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;


        static T[] Sorted<T>(T[] a, Func<T, float> time)
        {
            var c = (T[])(a ?? Array.Empty<T>()).Clone();
            Array.Sort(c, (x, y) => time(x).CompareTo(time(y)));
            return c;
        }

        /// <summary>
        /// No member here replaces ck or ak, so this returns opaque white for any t, unlike Unity,
        /// whose colorKeys and alphaKeys can be set; PerceptualBlend is also treated as Blend here,
        /// while Unity blends that mode in a perceptual colour space.
        /// </summary>
        public Color Evaluate(float t)
        {
            Color c = Color.white; float a = 1f;
            if (ck.Length > 0) {
                int i = 0;
                while (i < ck.Length && ck[i].time < t) i++;
                if (i == 0) c = ck[0].color;
                else if (i == ck.Length) c = ck[^1].color;
                else if (mode == GradientMode.Fixed) c = ck[i].color;
                else c = Color.LerpUnclamped(ck[i - 1].color, ck[i].color, Frac(ck[i - 1].time, ck[i].time, t));
            }
            if (ak.Length > 0) {
                int i = 0;
                while (i < ak.Length && ak[i].time < t) i++;
                if (i == 0) a = ak[0].alpha;
                else if (i == ak.Length) a = ak[^1].alpha;
                else if (mode == GradientMode.Fixed) a = ak[i].alpha;
                else a = Mathf.LerpUnclamped(ak[i - 1].alpha, ak[i].alpha, Frac(ak[i - 1].time, ak[i].time, t));
            }
            c.a = a;
            return c;
        }
        static float Frac(float a, float b, float t) => b > a ? (t - a) / (b - a) : 1f;
    }
}
