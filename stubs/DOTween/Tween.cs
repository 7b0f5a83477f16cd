// Stand-in for DOTween (DG.Tweening): Tween, Tweener, TweenerCore and Sequence, with their timeline logic.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
    public abstract class ABSSequentiable {
        internal float sequencedPosition, sequencedEndPosition;
        internal TweenCallback sequencedCallback; // set for callback entries of a Sequence
    }

    sealed class SequenceCallback : ABSSequentiable { }

    public abstract class Tween : ABSSequentiable {
        public float timeScale = 1;
        public object id;
        public object target;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback onStart;

        internal bool active = true, isPlaying, isComplete, startupDone, playedOnce, delayComplete = true, creationLocked;
        internal bool autoKill = DOTween.defaultAutoKill, isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
        internal bool isRelative, isFrom, isSpeedBased, isSequenced;
        internal float duration, delay, elapsedDelay, position;
        internal float easeOvershoot = DOTween.defaultEaseOvershootOrAmplitude, easePeriod = DOTween.defaultEasePeriod;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = DOTween.defaultLoopType;
        internal Ease easeType = DOTween.defaultEaseType;
        internal UpdateType updateType = DOTween.defaultUpdateType;
        internal Sequence sequenceParent;
        internal GameObject linkTarget;
        internal LinkBehaviour linkBehaviour;
        internal bool linkWasActive = true;


        internal Tween Root { get { Tween t = this; while (t.sequenceParent != null) t = t.sequenceParent; return t; } }
        internal bool HasLoops => loops == -1 || loops > 1;

        internal float FullElapsed() => position >= duration && completedLoops > 0 ? completedLoops * duration : completedLoops * duration + position;

        internal abstract bool Startup();
        // Applies the tween at its current position/completedLoops; returns true if it must be killed.
        internal abstract bool ApplyTween(float prevPosition, int prevCompletedLoops, bool useInversePosition, UpdateMode mode);

        /// <summary>
        /// Callback errors are always caught here, logged with Debug.LogException, and the
        /// outermost sequence or tween is passed to TweenManager.Despawn. DOTween wraps callbacks
        /// in try/catch only while DOTween.useSafeMode is on.
        /// </summary>
        internal bool Fire(TweenCallback cb) {
            if (cb == null) return true;
            try {
                cb();
                return true;
            } catch (Exception e) {
                Debug.LogException(e);
                TweenManager.Despawn(Root);
                return false;
            }
        }

        internal bool TargetIsDead => target is UnityEngine.Object o && o == null;

        // Moves the tween to (toPosition, toCompletedLoops) and fires the callbacks in DOTween's order.
        // Returns true when the tween must be killed (auto-kill on completion, or an error).
        internal static bool DoGoto(Tween t, float toPosition, int toCompletedLoops, UpdateMode mode) {
            if (!t.startupDone && !t.SafeStartup()) return true;
            if (!t.playedOnce && mode == UpdateMode.Update) {
                t.playedOnce = true;
                if (!t.Fire(t.onStart) || !t.active) return true;
                if (!t.Fire(t.onPlay) || !t.active) return true;
            }
            float prevPosition = t.position;
            int prevCompletedLoops = t.completedLoops;
            t.completedLoops = toCompletedLoops;
            bool wasRewound = t.position <= 0 && prevCompletedLoops <= 0;
            bool wasComplete = t.isComplete;
            if (t.loops != -1) t.isComplete = t.completedLoops == t.loops;
            int newSteps = mode == UpdateMode.Update && t.completedLoops > prevCompletedLoops ? t.completedLoops - prevCompletedLoops : 0;
            t.position = toPosition;
            if (t.position > t.duration) t.position = t.duration;
            else if (t.position <= 0) t.position = t.completedLoops > 0 || t.isComplete ? t.duration : 0;
            bool wasPlaying = t.isPlaying;
            if (t.isPlaying) t.isPlaying = !t.isComplete;
            bool inverse = t.HasLoops && t.loopType == LoopType.Yoyo
                && (t.position < t.duration ? t.completedLoops % 2 != 0 : t.completedLoops % 2 == 0);
            if (t.ApplyTween(prevPosition, prevCompletedLoops, inverse, mode)) return true;
            if (!t.active) return true;
            if (mode != UpdateMode.IgnoreOnUpdate && (!t.Fire(t.onUpdate) || !t.active)) return true;
            if (t.position <= 0 && t.completedLoops <= 0 && !wasRewound && (!t.Fire(t.onRewind) || !t.active)) return true;
            for (int i = 0; i < newSteps; i++)
                if (!t.Fire(t.onStepComplete) || !t.active) return true;
            if (t.isComplete && !wasComplete && mode != UpdateMode.IgnoreOnComplete && (!t.Fire(t.onComplete) || !t.active)) return true;
            if (!t.isPlaying && wasPlaying && (!t.isComplete || !t.autoKill) && (!t.Fire(t.onPause) || !t.active)) return true;
            return t.autoKill && t.isComplete;
        }

        internal bool SafeStartup() {
            creationLocked = true;
            // Startup always runs inside try/catch here, so a read that throws kills the tween
            // with a warning. DOTween guards startup this way only in safe mode.
            try {
                return Startup();
            } catch (Exception e) {
                if (!TargetIsDead) Debug.LogWarning("DOTween: a tween could not start and was killed (" + e.GetType().Name + ": " + e.Message + ")");
                return false;
            }
        }
    }

    public abstract class Tweener : Tween {
        internal abstract void DoFrom(bool relative);
    }

    // Arithmetic on a tweened value type.
    internal sealed class Ops<T> {
        public Func<T, T, T> Add, Sub;
        public Func<T, float, T> Mul;
        public Func<T, T, float> Dist;
    }

    internal static class Ops {
        public static readonly Ops<float> F = new Ops<float> { Add = (a, b) => a + b, Sub = (a, b) => a - b, Mul = (a, f) => a * f, Dist = (a, b) => Math.Abs(a - b) };
        public static readonly Ops<int> I = new Ops<int> { Add = (a, b) => a + b, Sub = (a, b) => a - b, Mul = (a, f) => (int)Math.Round(a * f), Dist = (a, b) => Math.Abs(a - b) };
        public static readonly Ops<Vector2> V2 = new Ops<Vector2> { Add = (a, b) => a + b, Sub = (a, b) => a - b, Mul = (a, f) => a * f, Dist = (a, b) => (a - b).magnitude };
        public static readonly Ops<Vector3> V3 = new Ops<Vector3> { Add = (a, b) => a + b, Sub = (a, b) => a - b, Mul = (a, f) => a * f, Dist = (a, b) => (a - b).magnitude };
        public static readonly Ops<Color> C = new Ops<Color> { Add = (a, b) => a + b, Sub = (a, b) => a - b, Mul = (a, f) => a * f, Dist = (a, b) => 1 };
        public static readonly Ops<string> S = new Ops<string> { Add = (a, b) => a + b, Sub = (a, b) => b, Mul = (a, f) => a, Dist = (a, b) => b.Length };
    }
}

namespace DG.Tweening.Core {
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
        /// <summary>
        /// The constructor sets neither getter nor setter, and Startup and ApplyTween go through
        /// read and write instead. In DOTween, getter and setter are what read and write the
        /// tweened value.
        /// </summary>
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal Func<T2> read;
        internal Action<T2> write;
        internal Ops<T2> ops;
        internal Func<T2, float, T2> custom;   // evaluates (start, eased position) for punch, shake and text tweens
        internal Action onStartup;

        internal TweenerCore(object target, Func<T2> read, Action<T2> write, Ops<T2> ops, T2 endValue, float duration) {
            this.target = target;
            this.read = read;
            this.write = write;
            this.ops = ops;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override bool Startup() {
            startupDone = true;
            onStartup?.Invoke();
            if (!isFrom) {
                startValue = read();
                if (isRelative) endValue = ops.Add(startValue, endValue);
            }
            changeValue = ops.Sub(endValue, startValue);
            if (isSpeedBased) duration = duration > 0 ? ops.Dist(startValue, endValue) / duration : 0;
            return true;
        }

        internal override void DoFrom(bool relative) {
            if (creationLocked) return;
            T2 current = read();
            T2 from = relative ? ops.Add(current, endValue) : endValue;
            SetFrom(current, from, true);
        }

        internal void SetFrom(T2 current, T2 from, bool setImmediately) {
            isFrom = true;
            startValue = from;
            endValue = current;
            if (setImmediately) write(custom != null ? custom(from, 0) : from);
        }

        internal override bool ApplyTween(float prevPosition, int prevCompletedLoops, bool useInversePosition, UpdateMode mode) {
            float at = useInversePosition ? duration - position : position;
            float eased = EaseManager.Evaluate(easeType, at, duration, easeOvershoot, easePeriod);
            T2 start = startValue;
            if (loopType == LoopType.Incremental) {
                int steps = position >= duration && completedLoops > 0 ? completedLoops - 1 : completedLoops;
                if (steps > 0) start = ops.Add(startValue, ops.Mul(changeValue, steps));
            }
            try {
                write(custom != null ? custom(start, eased) : ops.Add(start, ops.Mul(changeValue, eased)));
                return false;
            } catch (Exception e) {
                if (!TargetIsDead) Debug.LogWarning("DOTween: a tween's target failed and the tween was killed (" + e.GetType().Name + ": " + e.Message + ")");
                if (isSequenced) TweenManager.Despawn(this);
                return !isSequenced;
            }
        }
    }
}

namespace DG.Tweening {
    public sealed class Sequence : Tween {
        internal readonly List<ABSSequentiable> entries = new List<ABSSequentiable>();
        internal float lastTweenInsertTime;
        bool appliedOnce;

        internal Sequence() {
            easeType = Ease.Linear;
        }

        internal IEnumerable<Tween> Nested {
            get { foreach (var e in entries) if (e is Tween t) yield return t; }
        }

        internal override bool Startup() {
            bool anyCallback = onStart != null || onPlay != null || onUpdate != null || onStepComplete != null || onComplete != null || onKill != null;
            if (entries.Count == 0 && !anyCallback) return false;
            startupDone = true;
            return true;
        }

        internal void Insert(float at, ABSSequentiable e, float length) {
            e.sequencedPosition = at;
            e.sequencedEndPosition = at + length;
            if (e.sequencedEndPosition > duration) duration = e.sequencedEndPosition;
            int i = entries.Count;
            while (i > 0 && entries[i - 1].sequencedPosition > at) i--;
            entries.Insert(i, e);
        }

        internal void Shift(float by) {
            foreach (var e in entries) { e.sequencedPosition += by; e.sequencedEndPosition += by; }
            duration += by;
            lastTweenInsertTime += by;
        }

        float FullOf(float pos, int cl) => pos >= duration && cl > 0 ? cl * duration : cl * duration + pos;

        int CycleOf(float full) {
            if (full <= 0) return 0;
            int k = (int)Math.Floor(full / duration);
            if (k > 0 && full - k * duration <= duration * 1e-5f) k--;
            if (loops != -1 && k >= loops) k = loops - 1;
            return k;
        }

        internal override bool ApplyTween(float prevPosition, int prevCompletedLoops, bool useInversePosition, UpdateMode mode) {
            if (duration <= 0) {
                bool again = !appliedOnce || completedLoops > prevCompletedLoops;
                appliedOnce = true;
                return again && ApplyRange(0, 0, true, mode);
            }
            // The sequence's easeType is not applied to its timeline here: the nested entries are
            // driven at the raw position. DOTween runs a sequence's position through its ease when
            // that ease is not Linear.
            float from = FullOf(prevPosition, prevCompletedLoops), to = FullOf(position, completedLoops);
            bool inc = !appliedOnce;
            appliedOnce = true;
            int c = CycleOf(from);
            float local = Math.Clamp(from - c * duration, 0, duration);
            if (to >= from) {
                while (true) {
                    float segEnd = Math.Min(to, (c + 1) * duration);
                    if (Segment(c, local, segEnd - c * duration, inc, mode)) return true;
                    if (to <= (c + 1) * duration) break;
                    c++; local = 0;
                    inc = loopType != LoopType.Yoyo; // a yoyo turns back where it stands: its turning point was already passed
                    if (inc) RewindNested();
                }
            } else {
                while (true) {
                    float segStart = Math.Max(to, c * duration);
                    if (Segment(c, local, segStart - c * duration, false, mode)) return true;
                    if (to >= c * duration) break;
                    c--; local = duration;
                    if (loopType != LoopType.Yoyo) ApplyRange(0, duration, true, UpdateMode.IgnoreOnComplete);
                }
                if (to <= 0) appliedOnce = false;
            }
            return false;
        }

        bool Segment(int cycle, float a, float b, bool inc, UpdateMode mode) {
            b = Math.Clamp(b, 0, duration);
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) return ApplyRange(duration - a, duration - b, inc, mode);
            return ApplyRange(a, b, inc, mode);
        }

        void RewindNested() {
            for (int i = entries.Count - 1; i >= 0; i--)
                if (entries[i] is Tween t && t.active && t.startupDone) TweenManager.Goto(t, 0, false, UpdateMode.IgnoreOnComplete);
        }

        // Drives the entries from local position `from` to `to` (backwards if to < from). Returns true if the sequence died.
        bool ApplyRange(float from, float to, bool includeFrom, UpdateMode mode) {
            bool forward = to >= from;
            int n = entries.Count;
            for (int k = 0; k < n && k < entries.Count; k++) {
                var e = entries[forward ? k : n - 1 - k];
                float p = e.sequencedPosition;
                if (e is Tween t) {
                    if (!t.active) continue;
                    if (t.TargetIsDead) { TweenManager.Despawn(t); continue; }
                    if (forward ? (p > to || e.sequencedEndPosition < from) : (p > from || e.sequencedEndPosition < to)) continue;
                    float go = Math.Max(0, to - p);
                    TweenManager.Goto(t, go, false, mode);
                } else if (mode == UpdateMode.Update) {
                    bool hit = forward ? (p > from || (includeFrom && p >= from)) && p <= to
                                       : (p < from || (includeFrom && p <= from)) && p >= to;
                    if (hit && !Fire(e.sequencedCallback)) return true;
                }
                if (!active) return true;
            }
            return false;
        }
    }
}
