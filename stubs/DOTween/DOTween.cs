// Stand-in for DOTween (DG.Tweening): the tween manager, its driving component, the DOTween and DOVirtual statics.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core {
    // Lives on the hidden "[DOTween]" GameObject; the engine's frame loop calls these messages.
    public class DOTweenComponent : MonoBehaviour {
        public void Update() => TweenManager.Update(UpdateType.Normal, Time.deltaTime * DOTween.timeScale, Time.unscaledDeltaTime * DOTween.unscaledTimeScale);
        public void LateUpdate() => TweenManager.Update(UpdateType.Late, Time.deltaTime * DOTween.timeScale, Time.unscaledDeltaTime * DOTween.unscaledTimeScale);
        public void FixedUpdate() => TweenManager.Update(UpdateType.Fixed, Time.fixedDeltaTime * DOTween.timeScale, Time.fixedDeltaTime * DOTween.unscaledTimeScale);
        // Like DOTween, losing the driver (the engine was reset) drops every tween.
        public void OnDestroy() { if (TweenManager.IsDriver(this)) DOTween.Clear(); }
    }
}

namespace DG.Tweening {
    internal static class TweenManager {
        internal static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent driver;

        internal static bool IsDriver(DOTweenComponent c) => ReferenceEquals(driver, c);

        static void EnsureDriver() {
            if (driver != null) return;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<DOTweenComponent>();
        }

        internal static T Add<T>(T t) where T : Tween {
            EnsureDriver();
            active.Add(t);
            var ap = DOTween.defaultAutoPlay;
            t.isPlaying = ap == AutoPlay.All || (t is Sequence ? ap == AutoPlay.AutoPlaySequences : ap == AutoPlay.AutoPlayTweeners);
            return t;
        }

        // Hands a root tween over to a Sequence, which drives it from then on.
        internal static void Nest(Sequence s, Tween t) {
            active.Remove(t);
            t.isSequenced = t.creationLocked = true;
            t.sequenceParent = s;
            t.isPlaying = false;
            if (t.loops == -1) t.loops = 1;
            t.autoKill = false;
            t.delay = t.elapsedDelay = 0;
            t.delayComplete = true;
            t.isSpeedBased = false;
        }

        internal static void Update(UpdateType type, float dt, float unscaledDt) {
            if (active.Count == 0) return;
            foreach (var t in active.ToArray()) {
                if (!t.active || t.updateType != type) continue;
                if (t.TargetIsDead) { Despawn(t); continue; }
                if (!CheckLink(t) || !t.isPlaying) continue;
                float d = (t.isIndependentUpdate ? unscaledDt : dt) * t.timeScale;
                if (!t.delayComplete) {
                    t.elapsedDelay += d;
                    if (t.elapsedDelay < t.delay) continue;
                    d = t.elapsedDelay - t.delay;
                    t.elapsedDelay = t.delay;
                    t.delayComplete = true;
                    if (t.playedOnce && (!t.Fire(t.onPlay) || !t.active)) continue;
                }
                if (!t.startupDone && !t.SafeStartup()) { Despawn(t); continue; }
                float toPos = t.position;
                int toLoops = t.completedLoops;
                if (t.duration <= 0) {
                    toPos = 0;
                    toLoops = t.loops == -1 ? t.completedLoops + 1 : t.loops;
                } else {
                    bool wasEnd = toPos >= t.duration;
                    toPos += d;
                    while (toPos >= t.duration && (t.loops == -1 || toLoops < t.loops)) { toPos -= t.duration; toLoops++; }
                    if (wasEnd) toLoops--;
                    if (t.loops != -1 && toLoops >= t.loops) toPos = t.duration;
                }
                if (Tween.DoGoto(t, toPos, toLoops, UpdateMode.Update)) Despawn(t);
            }
        }

        static bool CheckLink(Tween t) {
            if (ReferenceEquals(t.linkTarget, null)) return true;
            if (t.linkTarget == null) { Despawn(t); return false; }
            bool now = t.linkTarget.activeInHierarchy;
            if (now == t.linkWasActive) return true;
            t.linkWasActive = now;
            switch (t.linkBehaviour) {
                case LinkBehaviour.PauseOnDisable: if (!now) t.Pause(); break;
                case LinkBehaviour.PauseOnDisablePlayOnEnable: if (!now) t.Pause(); else t.Play(); break;
                case LinkBehaviour.PauseOnDisableRestartOnEnable: if (!now) t.Pause(); else t.Restart(); break;
                case LinkBehaviour.PlayOnEnable: if (now) t.Play(); break;
                case LinkBehaviour.RestartOnEnable: if (now) t.Restart(); break;
                case LinkBehaviour.KillOnDisable: if (!now) Despawn(t); break;
                case LinkBehaviour.CompleteOnDisable: if (!now) Complete(t, UpdateMode.Goto); break;
                case LinkBehaviour.CompleteAndKillOnDisable: if (!now) { Complete(t, UpdateMode.Goto); Despawn(t); } break;
                case LinkBehaviour.RewindOnDisable: if (!now) t.Rewind(); break;
                case LinkBehaviour.RewindAndKillOnDisable: if (!now) { t.Rewind(); Despawn(t); } break;
            }
            return t.active;
        }

        internal static void Despawn(Tween t) {
            if (!t.active) return;
            t.active = false;
            t.isPlaying = false;
            if (!t.isSequenced) active.Remove(t);
            t.Fire(t.onKill);
            if (t is Sequence s) foreach (var n in s.Nested) Despawn(n);
        }

        internal static bool Goto(Tween t, float to, bool andPlay, UpdateMode mode = UpdateMode.Goto) {
            bool wasPlaying = t.isPlaying;
            t.isPlaying = andPlay;
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            int cl = t.duration <= 0 ? 1 : (int)Math.Floor(to / t.duration);
            float pos = t.duration <= 0 ? 0 : to % t.duration;
            if (t.loops != -1 && cl >= t.loops) { cl = t.loops; pos = t.duration; }
            else if (pos >= t.duration) pos = 0;
            bool kill = Tween.DoGoto(t, pos, cl, mode);
            if (!andPlay && wasPlaying && !kill && !t.isSequenced) t.Fire(t.onPause);
            return kill;
        }

        internal static bool Complete(Tween t, UpdateMode mode) {
            if (t.loops == -1 || t.isComplete || !t.active) return false;
            bool kill = Tween.DoGoto(t, t.duration, t.loops, mode);
            t.isPlaying = false;
            if (kill || t.autoKill) Despawn(t);
            return true;
        }

        internal static bool Matches(Tween t, object targetOrId) {
            if (targetOrId == null) return false;
            if (ReferenceEquals(t.target, targetOrId) || ReferenceEquals(t.id, targetOrId)) return true;
            return t.id != null && !(targetOrId is UnityEngine.Object) && t.id.Equals(targetOrId);
        }

        internal static int Filtered(object targetOrId, Func<Tween, bool> op) {
            int n = 0;
            foreach (var t in active.ToArray())
                if (t.active && (targetOrId == null || Matches(t, targetOrId)) && op(t)) n++;
            return n;
        }
    }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public interface IDOTweenInit {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    sealed class DOTweenInit : IDOTweenInit {
        /// <summary>
        /// In this stub the capacities are ignored and the same object is returned; in DOTween,
        /// SetCapacity sets how many tweeners and sequences its pools hold.
        /// </summary>
        public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;
    }

    public static class DOTween {
        public static float timeScale = 1, unscaledTimeScale = 1;
        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f, defaultEasePeriod = 0;
        public static bool defaultAutoKill = true, defaultRecyclable, defaultTimeScaleIndependent;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static UpdateType defaultUpdateType = UpdateType.Normal;
        public static AutoPlay defaultAutoPlay = AutoPlay.All;


        // Kills every tween without callbacks and forgets them (for a host that restarts the game).
        public static void Clear(bool destroy = false) {
            // In this stub the destroy argument is ignored; in DOTween, Clear(true) also destroys
            // DOTween's GameObject and resets its initialization and default settings.
            foreach (var t in TweenManager.active.ToArray()) { t.onKill = null; TweenManager.Despawn(t); }
            TweenManager.active.Clear();
        }

        // Advances the tweens whose update type is UpdateType.Manual.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) =>
            TweenManager.Update(UpdateType.Manual, deltaTime * timeScale, unscaledDeltaTime * unscaledTimeScale);

        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        internal static TweenerCore<T1, T2, TP> Create<T1, T2, TP>(object target, Func<T2> read, Action<T2> write, Ops<T2> ops, T2 end, float duration)
            where TP : struct, IPlugOptions =>
            TweenManager.Add(new TweenerCore<T1, T2, TP>(target, read, write, ops, end, duration));

        static TweenerCore<T, T, TP> ToCore<T, TP>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Ops<T> ops)
            where TP : struct, IPlugOptions {
            var t = Create<T, T, TP>(null, () => getter(), v => setter(v), ops, endValue, duration);
            t.getter = getter;
            t.setter = setter;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            ToCore<float, FloatOptions>(getter, setter, endValue, duration, Ops.F);
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            ToCore<int, NoOptions>(getter, setter, endValue, duration, Ops.I);
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            ToCore<Vector2, VectorOptions>(getter, setter, endValue, duration, Ops.V2);
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            ToCore<Vector3, VectorOptions>(getter, setter, endValue, duration, Ops.V3);
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            ToCore<Color, ColorOptions>(getter, setter, endValue, duration, Ops.C);
        public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration) {
            var t = ToCore<string, StringOptions>(getter, setter, endValue, duration, Ops.S);
            t.custom = (start, eased) => ShortcutExtensions.TextAt(start, t.endValue, eased, t.plugOptions);
            return t;
        }
        // A "virtual" float tween: runs from startValue to endValue and feeds the setter.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) {
            float v = startValue;
            return To(() => v, x => { v = x; setter(x); }, endValue, duration);
        }

        public static int Kill(object targetOrId, bool complete = false) =>
            targetOrId == null ? 0 : TweenManager.Filtered(targetOrId, t => { t.Kill(complete); return true; });
        public static int Complete(object targetOrId, bool withCallbacks = false) =>
            targetOrId == null ? 0 : TweenManager.Filtered(targetOrId, t => TweenManager.Complete(t, withCallbacks ? UpdateMode.Update : UpdateMode.Goto));
        public static int CompleteAll(bool withCallbacks = false) =>
            TweenManager.Filtered(null, t => TweenManager.Complete(t, withCallbacks ? UpdateMode.Update : UpdateMode.Goto));
        public static int Play(object targetOrId) => targetOrId == null ? 0 : TweenManager.Filtered(targetOrId, PlayOne);
        public static int Pause(object targetOrId) => targetOrId == null ? 0 : TweenManager.Filtered(targetOrId, PauseOne);
        /// <summary>
        /// In this stub a null argument matches and toggles every active tween; DOTween's
        /// TogglePause, like the other calls here, returns 0 for a null target or id.
        /// </summary>
        public static int TogglePause(object targetOrId) => TweenManager.Filtered(targetOrId, t => t.isPlaying ? PauseOne(t) : PlayOne(t));
        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1) =>
            targetOrId == null ? 0 : TweenManager.Filtered(targetOrId, t => { t.Restart(includeDelay, changeDelayTo); return true; });
        public static int Rewind(object targetOrId, bool includeDelay = true) =>
            targetOrId == null ? 0 : TweenManager.Filtered(targetOrId, t => { t.Rewind(includeDelay); return true; });
        public static int Goto(object targetOrId, float to, bool andPlay = false) =>
            targetOrId == null ? 0 : TweenManager.Filtered(targetOrId, t => { t.Goto(to, andPlay); return true; });


        static List<Tween> Collect(object o, bool playingOnly) {
            var l = new List<Tween>();
            foreach (var t in TweenManager.active) if (t.active && TweenManager.Matches(t, o) && (!playingOnly || t.isPlaying)) l.Add(t);
            return l.Count == 0 ? null : l;
        }
        static bool PlayOne(Tween t) { bool was = t.isPlaying; t.Play(); return !was && t.isPlaying; }
        static bool PauseOne(Tween t) { bool was = t.isPlaying; t.Pause(); return was; }
    }

}
