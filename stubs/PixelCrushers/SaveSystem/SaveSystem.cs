// Stand-in for Pixel Crushers Save System: SaveSystem, Saver, SavedGameData.
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers {
    /// <summary>
    /// Save data is one list of key and data records, where setting a key updates its record in
    /// place and a missing key reads as null. Savers register while enabled; a saver's key defaults
    /// to its object's name and may have the type name appended. The static SaveSystem finds or
    /// creates one kept "Save System" object on first use, adding a DiskSavedGameDataStorer and a
    /// JsonDataSerializer when none is present. Recording writes the Dialogue System's Lua data and
    /// each saver's data into one shared SavedGameData, logging a saver's exception and moving on;
    /// applying skips keys with no record. Loading a scene registers a one-shot sceneLoaded handler
    /// that waits framesToWaitBeforeApplyData frames, 1 by default, before applying the held data.
    /// </summary>
    [Serializable]
    public class SavedGameData {
        [Serializable]
        public class SaveRecord {
            public string key;
            public int sceneIndex;
            public string data;
            public SaveRecord() { }
            public SaveRecord(string key, int sceneIndex, string data) { this.key = key; this.sceneIndex = sceneIndex; this.data = data; }
        }

        public int version;
        public string sceneName;
        public List<SaveRecord> list = new List<SaveRecord>();

        public SaveRecord GetDataRecord(string key) => list.Find(r => r.key == key);
        public string GetData(string key) => GetDataRecord(key)?.data;

        public void SetData(string key, string data) => SetData(key, -1, data);

        public void SetData(string key, int sceneIndex, string data) {
            var r = GetDataRecord(key);
            if (r == null) list.Add(new SaveRecord(key, sceneIndex, data));
            else { r.sceneIndex = sceneIndex; r.data = data; }
        }

    }

    public abstract class Saver : MonoBehaviour {
        public string m_key;
        public bool appendSaverTypeToKey;

        public virtual string key {
            get {
                if (string.IsNullOrEmpty(m_key)) m_key = gameObject != null ? gameObject.name : GetType().Name;
                return appendSaverTypeToKey ? m_key + GetType().Name : m_key;
            }
            set { m_key = value; }
        }

        public abstract string RecordData();
        public abstract void ApplyData(string s);
        public virtual void OnBeforeSceneChange() { }

        public virtual void OnEnable() => SaveSystem.RegisterSaver(this);
        public virtual void OnDisable() => SaveSystem.UnregisterSaver(this);
    }

    // The static API works through one "Save System" object (kept across scenes) that carries the storer and serializer.
    // The Dialogue System's Lua variables are recorded under the key "ds", as the Dialogue Manager's saver does.
    public class SaveSystem : MonoBehaviour {
        public const string DialogueSystemKey = "ds";

        static SaveSystem m_instance;
        static SavedGameDataStorer m_storer;
        static DataSerializer m_serializer;
        static readonly List<Saver> m_savers = new List<Saver>();
        static SavedGameData m_savedGameData = new SavedGameData();

        public static event Action saveStarted = delegate { };
        public static event Action saveEnded = delegate { };
        public static event Action loadStarted = delegate { };
        public static event Action loadEnded = delegate { };
        public static event Action saveDataApplied = delegate { };

        public static int version { get; set; }
        public static bool saveCurrentScene { get; set; }
        public static int framesToWaitBeforeApplyData { get; set; } = 1;

        public static SaveSystem instance {
            get {
                if (m_instance == null) {
                    m_instance = FindObjectOfType<SaveSystem>();
                    if (m_instance == null) {
                        var go = new GameObject("Save System");
                        m_instance = go.AddComponent<SaveSystem>();
                        DontDestroyOnLoad(go);
                    }
                }
                return m_instance;
            }
        }

        public static SavedGameDataStorer storer {
            get {
                if (m_storer == null) {
                    m_storer = instance.GetComponent<SavedGameDataStorer>();
                    if (m_storer == null) m_storer = instance.gameObject.AddComponent<DiskSavedGameDataStorer>();
                }
                return m_storer;
            }
            set { m_storer = value; }
        }

        public static DataSerializer serializer {
            get {
                if (m_serializer == null) {
                    m_serializer = instance.GetComponent<DataSerializer>();
                    if (m_serializer == null) m_serializer = instance.gameObject.AddComponent<JsonDataSerializer>();
                }
                return m_serializer;
            }
            set { m_serializer = value; }
        }



        protected virtual void Awake() {
            if (m_instance != null && m_instance != this) { Destroy(gameObject); return; }
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public static void RegisterSaver(Saver saver) {
            if (saver != null && !m_savers.Contains(saver)) m_savers.Add(saver);
        }

        public static void UnregisterSaver(Saver saver) => m_savers.Remove(saver);

        public static string Serialize(object data) => serializer.Serialize(data);
        public static T Deserialize<T>(string s, T data = default) => serializer.Deserialize(s, data);

        public static bool HasSavedGameInSlot(int slotNumber) => storer.HasDataInSlot(slotNumber);

        public static SavedGameData RecordSavedGameData() {
            var data = m_savedGameData;
            data.version = version;
            data.sceneName = SceneManager.GetActiveScene().name;
            data.SetData(DialogueSystemKey, DialogueLua.RecordData());
            foreach (var saver in m_savers.ToArray()) {
                if (saver == null) continue;
                try { data.SetData(saver.key, saver.RecordData()); } catch (Exception e) { Debug.LogException(e); }
            }
            return data;
        }

        public static void ApplySavedGameData(SavedGameData savedGameData) {
            if (savedGameData == null) return;
            m_savedGameData = savedGameData;
            var ds = savedGameData.GetData(DialogueSystemKey);
            if (ds != null) DialogueLua.ApplyData(ds);
            foreach (var saver in m_savers.ToArray()) {
                if (saver == null) continue;
                var s = savedGameData.GetData(saver.key);
                if (s == null) continue;
                try { saver.ApplyData(s); } catch (Exception e) { Debug.LogException(e); }
            }
            saveDataApplied();
        }

        public static void ApplySavedGameData() => ApplySavedGameData(m_savedGameData);

        public static void SaveToSlot(int slotNumber) {
            saveStarted();
            storer.StoreSavedGameData(slotNumber, RecordSavedGameData());
            saveEnded();
        }

        public static void LoadFromSlot(int slotNumber) {
            if (!HasSavedGameInSlot(slotNumber)) {
                Debug.LogWarning("Save System: LoadFromSlot(" + slotNumber + ") but there is no saved game in this slot.");
                return;
            }
            loadStarted();
            LoadGame(storer.RetrieveSavedGameData(slotNumber));
            loadEnded();
        }

        public static void LoadGame(SavedGameData savedGameData) {
            if (savedGameData == null) return;
            if (saveCurrentScene && !string.IsNullOrEmpty(savedGameData.sceneName)) {
                m_savedGameData = savedGameData;
                LoadSceneThenApply(savedGameData.sceneName);
            } else ApplySavedGameData(savedGameData);
        }

        // Records the current scene's savers, loads the scene (through the engine), then applies the data to the
        // new scene's savers once its objects have started.
        public static void LoadScene(string sceneName) {
            RecordSavedGameData();
            foreach (var saver in m_savers.ToArray()) if (saver != null) saver.OnBeforeSceneChange();
            LoadSceneThenApply(sceneName);
        }

        static void LoadSceneThenApply(string sceneName) {
            var keep = instance;
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadScene(sceneName);
        }

        static void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            instance.StartCoroutine(ApplyAfterFrames());
        }

        static IEnumerator ApplyAfterFrames() {
            for (int i = 0; i < framesToWaitBeforeApplyData; i++) yield return null;
            ApplySavedGameData(m_savedGameData);
        }

    }
}
