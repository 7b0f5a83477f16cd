// Stand-in for Unity's engine API (UnityEngine): ParticleSystem and its renderer (play state kept, nothing simulated).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing, paused;
        public bool isPlaying => playing;
        public bool isPaused => paused;
        /// <summary>
        /// Never advanced here, unlike Unity, where time follows the playback position.
        /// </summary>
        public float time;

        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; paused = false; ForChildren(withChildren, p => p.Play(false)); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; paused = false; ForChildren(withChildren, p => p.Stop(false)); }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { if (playing) { playing = false; paused = true; } ForChildren(withChildren, p => p.Pause(false)); }
        /// <summary>
        /// Clears nothing here, unlike Unity, which removes the live particles (children's too when
        /// asked).
        /// </summary>
        public void Clear(bool withChildren = true) { }
        void ForChildren(bool on, System.Action<ParticleSystem> f)
        {
            if (!on || gameObject == null) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) f(p);
        }

        TextureSheetAnimationModule sheet;
        public TextureSheetAnimationModule textureSheetAnimation => sheet ??= new TextureSheetAnimationModule();

        public class TextureSheetAnimationModule
        {
            readonly System.Collections.Generic.List<Sprite> sprites = new System.Collections.Generic.List<Sprite>();
            public bool enabled { get; set; }
            public void SetSprite(int index, Sprite s) { while (sprites.Count <= index) sprites.Add(null); sprites[index] = s; }
        }
    }

    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode;
    }
}
