// Stand-in for Unity's engine API (UnityEngine): Time, driven by the host's Engine.Step.
using System;

namespace UnityEngine {
    public static class Time {
        static float scaledDelta, unscaledDelta;
        internal static bool inFixedTimeStep;
        static float levelLoadTime;
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt) {
            if (dt < 0f) dt = 0f;
            unscaledDelta = dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
            unscaledTime += dt;
            // Counts host frame steps here, not wall-clock time as in Unity.
            realtimeSinceStartup += dt;
            frameCount++;
        }
        // the fixed steps catch up with the frame's game time, one fixedDeltaTime at a time, as in Unity
        static float fixedTime;
        internal static bool NextFixedStep() {
            if (fixedTime + fixedDeltaTime > time + 1e-5f) return false;
            fixedTime += fixedDeltaTime;
            return true;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void ResetAll() {
            scaledDelta = unscaledDelta = 0f; time = unscaledTime = realtimeSinceStartup = fixedTime = 0f;
            levelLoadTime = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixedTimeStep = false;
        }
    }
}
