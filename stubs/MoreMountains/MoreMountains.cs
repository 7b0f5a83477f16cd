// Stand-in for MoreMountains (Feel: Feedbacks, Tools, NiceVibrations): feedback players, progress bar, follow target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Feedbacks
{
    [Serializable]
    public class MMFeedbacksEvents
    {
        public bool TriggerUnityEvents = true;
        public UnityEvent OnPlay = new UnityEvent();
        public UnityEvent OnComplete = new UnityEvent();
        public UnityEvent OnStop = new UnityEvent();
    }

    [Serializable]
    public abstract class MMFeedback
    {
        public string Label = "";
        public bool Active = true;
        public MMFeedbacks Owner;
        /// <summary>
        /// Both methods do nothing unless a subclass overrides them. In Feel, Play goes on to run
        /// the feedback's own effect, through CustomPlayFeedback.
        /// </summary>
        public virtual void Play(Vector3 position, float intensity = 1f) { }
        public virtual void Stop(Vector3 position, float intensity = 1f) { }
    }

    // Nothing is animated here: playing fires OnPlay, plays the active feedbacks, then fires OnComplete.
    public class MMFeedbacks : MonoBehaviour
    {
        public List<MMFeedback> FeedbacksList = new List<MMFeedback>();
        public MMFeedbacksEvents Events = new MMFeedbacksEvents();
        public bool IsPlaying { get; protected set; }
        public float FeedbacksIntensity = 1f;
        public int PlayCount { get; protected set; }
        bool initialized;

        public virtual void Initialization() => initialized = true;

        public virtual void PlayFeedbacks() => PlayFeedbacks(transform.position, FeedbacksIntensity);

        public virtual void PlayFeedbacks(Vector3 position, float feedbacksIntensity = 1f) {
            if (!initialized) Initialization();
            IsPlaying = true;
            PlayCount++;
            if (Events.TriggerUnityEvents) Events.OnPlay?.Invoke();
            foreach (var f in FeedbacksList) if (f != null && f.Active) { f.Owner = this; f.Play(position, feedbacksIntensity); }
            IsPlaying = false;
            if (Events.TriggerUnityEvents) Events.OnComplete?.Invoke();
        }


        public T GetFeedbackOfType<T>() where T : MMFeedback {
            foreach (var f in FeedbacksList) if (f is T t) return t;
            return null;
        }
    }

    public class MMF_Player : MMFeedbacks { }
}

namespace MoreMountains.Tools
{
    // Keeps the bar's values; no animation, so the target is reached at once and the movement events fire back to back.
    public class MMProgressBar : MonoBehaviour
    {
        public bool BumpScaleOnChange = true;
        public float BarProgress;
        public float BarTarget;
        public UnityEvent OnBarMovementIncreasingStart = new UnityEvent();
        public UnityEvent OnBarMovementIncreasingStop = new UnityEvent();
        public UnityEvent OnBarMovementDecreasingStart = new UnityEvent();
        public UnityEvent OnBarMovementDecreasingStop = new UnityEvent();
        public UnityEvent OnBump = new UnityEvent();

        public float CurrentValue { get; private set; }
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; } = 1f;

        static float Normalized(float current, float min, float max) =>
            max == min ? (current >= max ? 1f : 0f) : Mathf.Clamp01((current - min) / (max - min));

        void Store(float current, float min, float max) { CurrentValue = current; MinValue = min; MaxValue = max; }

        public virtual void SetBar(float currentValue, float minValue, float maxValue) {
            Store(currentValue, minValue, maxValue);
            BarProgress = BarTarget = Normalized(currentValue, minValue, maxValue);
        }


        public virtual void UpdateBar(float currentValue, float minValue, float maxValue) {
            Store(currentValue, minValue, maxValue);
            float previous = BarProgress;
            BarTarget = Normalized(currentValue, minValue, maxValue);
            if (BarTarget > previous) OnBarMovementIncreasingStart?.Invoke();
            else if (BarTarget < previous) OnBarMovementDecreasingStart?.Invoke();
            BarProgress = BarTarget;
            if (BarTarget > previous) OnBarMovementIncreasingStop?.Invoke();
            else if (BarTarget < previous) OnBarMovementDecreasingStop?.Invoke();
            if (BumpScaleOnChange && BarTarget != previous) Bump();
        }


        public virtual void Bump() => OnBump?.Invoke();
    }

    public class MMFollowTarget : MonoBehaviour
    {
        public Transform Target;
        public Vector3 Offset;
        public bool FollowPosition = true;
        public bool InterpolatePosition = true;
        public float FollowPositionSpeed = 10f;

        // Moves toward the target each frame (eased by FollowPositionSpeed, or at once without interpolation).
        protected virtual void LateUpdate() {
            if (!FollowPosition || Target == null) return;
            Vector3 goal = Target.position + Offset;
            transform.position = InterpolatePosition
                ? Vector3.Lerp(transform.position, goal, Mathf.Clamp01(Time.deltaTime * FollowPositionSpeed))
                : goal;
        }

    }
}

namespace FeedbacksForThirdParty.MoreMountains.NiceVibrations
{
    // Haptics do nothing here; the namespace is only named in using directives.
    internal static class NiceVibrationsNamespace { }
}
