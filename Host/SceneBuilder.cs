// Builds one scene as Unity loads it: every object created first (roots held inactive), the fields wired, then woken.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host {
    public class SceneBuilder {
        readonly List<GameObject> roots = new List<GameObject>();
        readonly HashSet<GameObject> inactive = new HashSet<GameObject>();
        readonly PrefabData data;
        readonly List<Action> afterWake = new List<Action>();

        public SceneBuilder(PrefabData data) { this.data = data; }

        // The object at a path ("Canvas/MenuPanel/NewGameButton"), made with its parents if missing, with the given components.
        public GameObject Go(string path, params Type[] components) {
            GameObject cur = null;
            foreach (var part in path.Split('/')) {
                GameObject next = cur == null ? roots.FirstOrDefault(r => r.name == part)
                    : cur.transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == part);
                if (next == null) {
                    next = new GameObject(part);
                    if (cur == null) { next.SetActive(false); roots.Add(next); }
                    else next.transform.SetParent(cur.transform, false);
                }
                cur = next;
            }
            foreach (var t in components) if (cur.GetComponent(t) == null) cur.AddComponent(t);
            return cur;
        }

        public T Add<T>(string path) where T : Component => Go(path).GetComponent<T>() ?? Go(path).AddComponent<T>();
        public Component Add(string path, string typeName) {
            var t = PrefabData.GameType(typeName) ?? throw new ArgumentException("no component type " + typeName);
            return Go(path).GetComponent(t) ?? Go(path).AddComponent(t);
        }

        // A button whose onClick runs the handler that the scene's button would call.
        public Button Button(string path, UnityAction onClick) {
            var b = Add<Button>(path);
            if (Go(path).GetComponent<Image>() == null) Go(path).AddComponent<Image>();
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        // The object stays inactive when the scene wakes (a closed panel).
        public GameObject Inactive(string path) {
            var g = Go(path);
            if (roots.Contains(g)) inactive.Add(g); else g.SetActive(false);
            return g;
        }

        // Wires the fields, fills the prefab lists, sets the data file's values, then wakes the roots (Awake, OnEnable).
        public void Finish() {
            Wiring.Wire(roots, false, data);
            data.FillLists(roots);
            foreach (var c in roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true))) data.ApplyValues(c);
            foreach (var r in roots) if (!inactive.Contains(r)) r.SetActive(true);
            foreach (var a in afterWake) a();
        }

        // What the scene does once awake that Unity's scene would start through an event of its own (e.g. the menu's init).
        public void AfterWake(Action a) => afterWake.Add(a);
    }
}
