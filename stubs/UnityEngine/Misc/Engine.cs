// Stand-in for Unity's engine API: UnityEngine.Rendering (+ .Universal), .Video, .U2D, .Sprites, .UIElements, .SocialPlatforms,
// .Playables, .Assertions, .PlayerLoop. Settings holders only: nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering {
    public class SortingGroup : Behaviour {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }

    public class DebugUI { }

    public abstract class VolumeParameter {
        public bool overrideState { get; set; }
        public abstract object boxedValue { get; }
    }
    [Serializable]
    public class VolumeParameter<T> : VolumeParameter {
        protected T m_Value;
        public VolumeParameter() { }
        public VolumeParameter(T value, bool overrideState = false) { m_Value = value; this.overrideState = overrideState; }
        public virtual T value { get => m_Value; set => m_Value = value; }
        public override object boxedValue => m_Value;
        public static implicit operator T(VolumeParameter<T> prop) => prop.m_Value;
    }
    [Serializable] public class BoolParameter : VolumeParameter<bool> { public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState) { } }
    [Serializable] public class FloatParameter : VolumeParameter<float> { public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { } }
    [Serializable] public class ColorParameter : VolumeParameter<Color> { public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState) { } }
    [Serializable] public class ClampedFloatParameter : FloatParameter {
        public float min, max;
        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState) { this.min = min; this.max = max; }
        public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }
    [Serializable] public class MinFloatParameter : FloatParameter {
        public float min;
        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState) { this.min = min; }
        public override float value { get => m_Value; set => m_Value = Mathf.Max(value, min); }
    }

    public class VolumeComponent : ScriptableObject {
        public bool active { get; set; } = true;
    }

    public class VolumeProfile : ScriptableObject {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool isDirty { get; set; }
        /// <summary>
        /// The overrides flag is ignored, so every parameter keeps its own overrideState; in Unity,
        /// true marks all parameters of the new component as overridden.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent, new() {
            if (Has<T>()) throw new InvalidOperationException("Component already exists in the volume");
            var c = new T();
            components.Add(c);
            isDirty = true;
            return c;
        }
        public bool Has<T>() where T : VolumeComponent => components.Exists(c => c is T);
        public void Remove<T>() where T : VolumeComponent { components.RemoveAll(c => c is T); isDirty = true; }
        public bool TryGet<T>(out T component) where T : VolumeComponent {
            foreach (var c in components) if (c is T t) { component = t; return true; }
            component = null;
            return false;
        }
    }

    public class Volume : MonoBehaviour {
        public float priority;
        public float weight = 1f;
        public VolumeProfile sharedProfile;
        private VolumeProfile m_Profile;
    }
}

namespace UnityEngine.Rendering.Universal {
    public sealed class Bloom : VolumeComponent {
        public MinFloatParameter threshold = new MinFloatParameter(0.9f, 0f);
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);
    }
    public sealed class Vignette : VolumeComponent {
        public ColorParameter color = new ColorParameter(Color.black);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }
    public sealed class ColorAdjustments : VolumeComponent {
    }
    public sealed class ChromaticAberration : VolumeComponent {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }
    public sealed class FilmGrain : VolumeComponent {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }
    public sealed class LensDistortion : VolumeComponent {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, -1f, 1f);
    }
}

namespace UnityEngine.Video {
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    public class VideoClip : Object {
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public double frameRate { get; set; } = 30;
    }

    // Keeps what is set; Play marks it playing. The clip never ends by itself: the host may call the stand-in-only
    // ReachLoopPoint() to raise loopPointReached (and stop it unless looping).
    public class VideoPlayer : Behaviour {
        public delegate void EventHandler(VideoPlayer source);
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoSource source { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }
        public long frame { get; set; }
        public ulong frameCount => clip != null ? clip.frameCount : 0;
        public double length => clip != null ? clip.length : 0;
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        /// <summary>
        /// Preparation finishes at once and prepareCompleted fires before Prepare returns; in Unity
        /// it completes asynchronously.
        /// </summary>
        public void Prepare() { if (isPrepared) return; isPrepared = true; prepareCompleted?.Invoke(this); }
        /// <summary>
        /// Playing does not advance time or frame here; they change only when set or by Stop.
        /// </summary>
        public void Play() {
            Prepare();
            bool wasPlaying = isPlaying;
            isPlaying = true; isPaused = false;
            if (!wasPlaying) started?.Invoke(this);
        }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; isPrepared = false; time = 0; frame = 0; }
    }
}

namespace UnityEngine.U2D {
    public class SpriteAtlas : Object { }
}

namespace UnityEngine.Sprites {
    public static class DataUtility { }
}

namespace UnityEngine.UIElements {
    public class VisualElement { }
}

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser { }
}

namespace UnityEngine.Playables {
    public enum PlayState { Paused, Playing }
    public class PlayableDirector : Behaviour {
        public PlayState state { get; private set; }
        public double time { get; set; }
        /// <summary>
        /// Only state changes; time never advances here, while Unity's director moves it forward
        /// during play.
        /// </summary>
        public void Play() => state = PlayState.Playing;
        public void Pause() => state = PlayState.Paused;
        public void Stop() { state = PlayState.Paused; time = 0; }
    }
}

namespace UnityEngine.Assertions {
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { } }
    /// <summary>
    /// Every check runs here; Unity marks these methods conditional on UNITY_ASSERTIONS, so its
    /// calls vanish from builds without that symbol.
    /// </summary>
    public static class Assert {
        public static bool raiseExceptions = true;
        private static void Fail(string message, string userMessage) {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogError(userMessage == null ? message : message + "\n" + userMessage);
        }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsNull(object value, string message = null) { if (value is Object o ? o != null : value != null) Fail("Value was not Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " Actual: " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal: " + actual, message); }
    }
}

namespace UnityEngine.PlayerLoop {
    public struct TimeUpdate { }
}
