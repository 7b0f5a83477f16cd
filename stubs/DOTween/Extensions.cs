// Stand-in for DOTween (DG.Tweening): settings, sequence building and control extension methods.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
    public static class TweenSettingsExtensions {
        static bool Open(Tween t) => t != null && t.active && !t.creationLocked;
        static bool Live(Tween t) => t != null && t.active;

        public static T SetAutoKill<T>(this T t) where T : Tween => t.SetAutoKill(true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (Open(t)) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (Live(t)) t.id = objectId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (Live(t)) t.target = target; return t; }
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween => t.SetLink(gameObject, LinkBehaviour.KillOnDestroy);
        public static T SetLink<T>(this T t, GameObject gameObject, LinkBehaviour behaviour) where T : Tween {
            if (!Live(t) || t.isSequenced || gameObject == null) return t;
            t.linkTarget = gameObject;
            t.linkBehaviour = behaviour;
            t.linkWasActive = gameObject.activeInHierarchy;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween {
            if (!Open(t)) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
            if (!Open(t)) return t;
            t.SetLoops(loops);
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            if (!Live(t)) return t;
            t.easeType = ease;
            t.easeOvershoot = DOTween.defaultEaseOvershootOrAmplitude;
            t.easePeriod = DOTween.defaultEasePeriod;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween {
            if (!Live(t)) return t;
            t.easeType = ease;
            t.easeOvershoot = overshoot;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween {
            if (!Live(t)) return t;
            t.easeType = ease;
            t.easeOvershoot = amplitude;
            t.easePeriod = period;
            return t;
        }
        /// <summary>
        /// Recycling is ignored in this stub: both overloads return the tween unchanged, unlike
        /// DOTween, which records whether the tween may be reused from its pool after it is killed.
        /// </summary>
        public static T SetRecyclable<T>(this T t) where T : Tween => t;
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween => t;
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t.SetUpdate(DOTween.defaultUpdateType, isIndependentUpdate);
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween => t.SetUpdate(updateType, DOTween.defaultTimeScaleIndependent);
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween {
            if (!Live(t) || t.isSequenced) return t;
            t.updateType = updateType;
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            if (!Open(t)) return t;
            t.delay = delay < 0 ? 0 : delay;
            t.elapsedDelay = 0;
            t.delayComplete = t.delay <= 0;
            return t;
        }
        public static T SetRelative<T>(this T t) where T : Tween => t.SetRelative(true);
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (Open(t)) t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween => t.SetSpeedBased(true);
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { if (Open(t)) t.isSpeedBased = isSpeedBased; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (Live(t)) t.onKill = action; return t; }

        public static T From<T>(this T t) where T : Tweener => t.From(false);
        public static T From<T>(this T t, bool isRelative) where T : Tweener { if (Open(t)) t.DoFrom(isRelative); return t; }
        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T2 fromValue, bool setImmediately = true, bool isRelative = false)
            where TPlugOptions : struct, IPlugOptions {
            if (!Open(t)) return t;
            T2 current = t.read();
            t.SetFrom(current, isRelative ? t.ops.Add(current, fromValue) : fromValue, setImmediately);
            return t;
        }

        // Sequences
        static bool CanAdd(Sequence s, Tween t) => Open(s) && t != null && t.active && !t.isSequenced && !ReferenceEquals(s, t);

        static Sequence DoInsert(Sequence s, Tween t, float at) {
            at += t.delay;
            TweenManager.Nest(s, t);
            s.lastTweenInsertTime = at;
            s.Insert(at, t, t.duration * t.loops);
            return s;
        }

        public static Sequence Append(this Sequence s, Tween t) => CanAdd(s, t) ? DoInsert(s, t, s.duration) : s;
        public static Sequence Join(this Sequence s, Tween t) => CanAdd(s, t) ? DoInsert(s, t, s.lastTweenInsertTime) : s;
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => CanAdd(s, t) ? DoInsert(s, t, atPosition) : s;
        public static Sequence AppendInterval(this Sequence s, float interval) { if (Open(s)) s.duration += interval; return s; }
    }

    public static class TweenExtensions {
        static bool Ok(Tween t) => t != null && t.active && !t.isSequenced;

        public static void Kill(this Tween t, bool complete = false) {
            if (!Ok(t)) return;
            if (complete) TweenManager.Complete(t, UpdateMode.Goto);
            TweenManager.Despawn(t);
        }
        public static void Complete(this Tween t) => t.Complete(false);
        public static void Complete(this Tween t, bool withCallbacks) {
            if (Ok(t)) TweenManager.Complete(t, withCallbacks ? UpdateMode.Update : UpdateMode.Goto);
        }
        public static T Play<T>(this T t) where T : Tween {
            if (!Ok(t) || t.isPlaying || t.isComplete) return t;
            t.isPlaying = true;
            if (t.playedOnce && t.delayComplete) t.Fire(t.onPlay);
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween {
            if (!Ok(t) || !t.isPlaying) return t;
            t.isPlaying = false;
            t.Fire(t.onPause);
            return t;
        }
        public static void TogglePause(this Tween t) { if (t.IsPlaying()) t.Pause(); else t.Play(); }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) {
            if (!Ok(t)) return;
            bool wasPaused = !t.isPlaying;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.Rewind(includeDelay);
            if (!t.active) return;
            t.isPlaying = true;
            if (wasPaused && t.playedOnce && t.delayComplete) t.Fire(t.onPlay);
        }
        public static void Rewind(this Tween t, bool includeDelay = true) {
            if (!Ok(t)) return;
            bool wasPlaying = t.isPlaying, rewound = false;
            t.isPlaying = false;
            if (t.delay > 0) {
                if (includeDelay) { rewound = t.elapsedDelay > 0; t.elapsedDelay = 0; t.delayComplete = false; }
                else { rewound = t.elapsedDelay < t.delay; t.elapsedDelay = t.delay; t.delayComplete = true; }
            }
            if (t.position > 0 || t.completedLoops > 0 || !t.startupDone) {
                if (Tween.DoGoto(t, 0, 0, UpdateMode.Goto)) TweenManager.Despawn(t);
                else if (wasPlaying) t.Fire(t.onPause);
            } else if (rewound) t.Fire(t.onRewind);
        }
        public static void Goto(this Tween t, float to, bool andPlay = false) {
            if (!Ok(t)) return;
            if (TweenManager.Goto(t, to < 0 ? 0 : to, andPlay)) TweenManager.Despawn(t);
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static float Duration(this Tween t, bool includeLoops = true) =>
            t == null ? 0 : !includeLoops ? t.duration : t.loops == -1 ? float.PositiveInfinity : t.duration * t.loops;

        // Yield instructions for coroutines: wait until the tween completes (or dies) / is killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t, false);

        /// <summary>
        /// In this stub, WaitForCompletion returns this CustomYieldInstruction, which Unity polls
        /// every frame. DOTween's overload without arguments instead returns a YieldInstruction
        /// backed by a coroutine that it starts itself.
        /// </summary>
        sealed class TweenWait : CustomYieldInstruction {
            readonly Tween t;
            readonly bool untilKilled;
            public TweenWait(Tween t, bool untilKilled) { this.t = t; this.untilKilled = untilKilled; }
            public override bool keepWaiting => t != null && t.active && (untilKilled || !t.isComplete);
        }
    }
}
