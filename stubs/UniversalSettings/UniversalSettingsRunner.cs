// Stand-in for UniversalSettings (settings menu framework): the runner that applies and resets settings.
using System;
using UnityEngine;

namespace UniversalSettings
{
    // The game reads no setting values through the runner: it only resets them and listens for their application.
    public class UniversalSettingsRunner : MonoBehaviour
    {
        static UniversalSettingsRunner instance;

        public static UniversalSettingsRunner Instance {
            get {
                if (instance == null) {
                    var go = new GameObject("UniversalSettingsRunner");
                    instance = go.AddComponent<UniversalSettingsRunner>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        public event Action onApplySettings;

        protected virtual void Awake() { if (instance == null) instance = this; }
        protected virtual void OnDestroy() { if (instance == this) instance = null; }

        public void ApplySettings() {
            PlayerPrefs.Save();
            onApplySettings?.Invoke();
        }

        public void ResetSettings() => ApplySettings();
    }
}
