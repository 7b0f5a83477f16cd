// The host's part of Unity's scene loading: fills the serialized fields that a scene or prefab would have set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host {
    /// <summary>
    /// Fills unset fields on the game's components in place by reflection, so that code reading
    /// them finds objects, empty strings and empty collections rather than null; a field that
    /// already holds a live value keeps it.
    /// </summary>
    public static class Wiring {
        /// <summary>
        /// IsGameType compares a type's assembly with this one, so only the game's components are
        /// filled, and only the game's classes (plus ProbabilityList types) are recursed into.
        /// </summary>
        public static readonly Assembly Game = Assembly.Load("Assembly-CSharp");
        /// <summary>
        /// DeclaredOnly makes each GetFields call return just the fields of one class.
        /// SerializedFields walks the base types itself, which also reaches inherited private
        /// fields that GetFields on a derived type would not return.
        /// </summary>
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Sprite blankSprite;

        /// <summary>
        /// Made once and shared by every Sprite field; Unity's truth test also makes a new one if
        /// the cached sprite has been destroyed.
        /// </summary>
        public static Sprite BlankSprite => blankSprite ? blankSprite : (blankSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));

        // Unity's serialized fields: public or [SerializeField], not static, const, readonly or [NonSerialized].
        public static IEnumerable<FieldInfo> SerializedFields(Type t) {
            // Climbs from the given type through its base types and stops at Unity's base classes
            // or object, so fields declared by the engine are never touched; delegate fields are
            // skipped as well.
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.Name.Contains('<'))
                        yield return f;
        }

        public static bool IsGameType(Type t) => t.Assembly == Game;

        // A scene's manager (a type ReferenceManager keeps, a singleton, a *Manager): never made up as a blank child.
        static HashSet<Type> managerTypes;
        public static bool IsManager(Type t) {
            // Built on first call from the field types of ReferenceManager's public instance
            // fields, then kept for the rest of the process.
            managerTypes ??= new HashSet<Type>(typeof(ReferenceManager).GetFields().Select(f => f.FieldType));
            // A type also counts as a manager by its name's suffix, or when it or a base has any
            // static member named instance in any letter case.
            return managerTypes.Contains(t) || t.Name.EndsWith("Manager") || t.Name.EndsWith("Controller") || t.Name.EndsWith("Tracker")
                || t.GetMember("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy).Length > 0;
        }

        // Wires every component of the game under the given roots (and what wiring adds); prefab: the roots are prefab assets.
        public static void Wire(IEnumerable<GameObject> roots, bool prefab, PrefabData data) {
            // Breadth-first queue; depth is 0 for components already under the roots and d+1 for a
            // component that Make created for an owner at depth d.
            var queue = new Queue<(Component c, int depth)>();
            foreach (var r in roots) foreach (var c in r.GetComponentsInChildren<Component>(true)) queue.Enqueue((c, 0));
            var seen = new HashSet<Component>();
            while (queue.Count > 0) {
                var (c, depth) = queue.Dequeue();
                // a scene's renderer has its material asset (a blank one here)
                if (c is Renderer r && r.sharedMaterials.All(m => m == null)) r.material = new Material((Shader)null);
                // A component queued twice is filled only once.
                if (!seen.Add(c) || !IsGameType(c.GetType())) continue;
                FillObject(c, c.gameObject, prefab, depth, data, queue, 0);
            }
        }

        /// <summary>
        /// target is a component or a plain nested object, and owner is the GameObject under which
        /// children get made; nest counts plain-object levels, and above 3 the recursion stops, so
        /// class fields that point back at their own type cannot recurse without end.
        /// </summary>
        static void FillObject(object target, GameObject owner, bool prefab, int depth, PrefabData data, Queue<(Component, int)> queue, int nest) {
            foreach (var f in SerializedFields(target.GetType())) {
                var ft = f.FieldType;
                // The data's per-type, per-field lists override the rules below; Self points a
                // GameObject field at its owner.
                if (data.KeepNull(target.GetType(), f.Name)) continue;
                if (ft == typeof(GameObject) && data.Self(target.GetType(), f.Name)) { f.SetValue(target, owner); continue; }
                var v = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(ft)) {
                    // A live Object is left alone; a destroyed one is false under Unity's truth
                    // test and is replaced as if it were null.
                    if (v is Object o && o) continue;
                    var made = Make(ft, owner, f.Name, prefab, depth, data, queue);
                    // When Make returns null, the field keeps whatever it held.
                    if (made != null) f.SetValue(target, made);
                } else if (ft == typeof(string)) {
                    // Strings, arrays and lists get an empty value only when null; an existing
                    // value and its contents stay as they are.
                    if (v == null) f.SetValue(target, "");
                } else if (ft.IsArray) {
                    if (v == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                } else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
                    if (v == null) f.SetValue(target, Activator.CreateInstance(ft));
                } else if (ft.IsClass && (IsGameType(ft) || ft.Name.StartsWith("ProbabilityList")) && !ft.IsAbstract && nest < 3
                           && (ft.IsSerializable || !IsGameType(ft))) {
                    // GetConstructor(Type.EmptyTypes) finds only a public parameterless
                    // constructor, so other null values stay null; a value that already exists is
                    // still filled recursively.
                    if (v == null && ft.GetConstructor(Type.EmptyTypes) != null) { v = Activator.CreateInstance(ft); f.SetValue(target, v); }
                    if (v != null) FillObject(v, owner, prefab, depth, data, queue, nest + 1);
                }
            }
        }

        static GameObject Child(GameObject owner, string name, bool prefab) {
            var existing = owner.transform.Find(name);
            // a prefab's field may name a child further down (e.g. a card's keyword list inside its keyword panel)
            if (existing == null && prefab) existing = owner.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name && t != owner.transform);
            if (existing != null) return existing.gameObject;
            // In a prefab, a missing child is made by Engine.NewPrefab under the owner; in a
            // scene, a plain GameObject is parented with worldPositionStays false.
            if (prefab) return Engine.NewPrefab(name, owner.transform);
            var g = new GameObject(name);
            g.transform.SetParent(owner.transform, false);
            return g;
        }

        /// <summary>
        /// Picks a value for a field of a UnityEngine.Object type, first by the field's type and
        /// then by its name; null leaves the field as it was.
        /// </summary>
        static object Make(Type ft, GameObject owner, string field, bool prefab, int depth, PrefabData data, Queue<(Component, int)> queue) {
            if (ft == typeof(Sprite)) return BlankSprite;
            // Each texture field gets its own 4x4 texture, while every Sprite field shares the
            // single blank sprite.
            if (ft == typeof(Texture2D) || ft == typeof(Texture)) return new Texture2D(4, 4);
            if (typeof(ScriptableObject).IsAssignableFrom(ft)) {
                if (ft.IsAbstract) return null;
                // Each field gets its own instance, named after the field.
                var so = ScriptableObject.CreateInstance(ft);
                so.name = field;
                return so;
            }
            // Any field whose name contains "prefab" in any letter case (bulletPrefab,
            // PrefabList), or one that the data lists, takes its value from the data.
            bool wantsPrefab = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || data.HasFieldPrefab(field);
            if (ft == typeof(GameObject)) {
                // The prefab is looked up by field name alone and may be null.
                if (wantsPrefab) return data.FieldPrefab(field, null);
                return Child(owner, field, prefab);
            }
            if (ft == typeof(Transform) || ft == typeof(RectTransform)) {
                var g = Child(owner, field, prefab);
                if (ft == typeof(RectTransform)) g.AddComponent<RectTransform>();
                return g.transform;
            }
            if (typeof(Component).IsAssignableFrom(ft)) {
                // The prefab's component of the field's type, or null when the data has no prefab
                // or the prefab lacks that component.
                if (wantsPrefab && !ft.IsAbstract) return data.FieldPrefab(field, ft)?.GetComponent(ft);
                if (IsGameType(ft)) {
                    // the object's own component of that type, or in a prefab its parents' (a card's Targeting, a unit's heat bar's unit)
                    var own = owner.GetComponent(ft) ?? (prefab ? owner.GetComponentInParent(ft) : null);
                    if (own != null) return own;
                    if (!prefab) {
                        // In a scene, the first loaded object of that type, inactive ones
                        // included.
                        var found = Object.FindObjectsOfType(ft, true).FirstOrDefault();
                        if (found != null) return found;
                    }
                    // A blank is made only for owners at depth 0 or 1: a root component (0) can
                    // get a blank child (1), which can get one (2), and that one can get none.
                    if (ft.IsAbstract || depth >= 2 || IsManager(ft) || data.NoBlank(ft)) return null;
                }
                if (ft.IsAbstract || ft.IsInterface) return null;
                var g = Child(owner, field, prefab);
                // A same-named child that already has the component is reused; the component is
                // queued at depth+1 so its own fields get filled next.
                var c = g.GetComponent(ft) ?? g.AddComponent(ft);
                queue.Enqueue((c, depth + 1));
                return c;
            }
            if (ft.IsAbstract) return null;
            // Any other Object type is built with a parameterless constructor, public or not;
            // without one the result is null and the field stays unset.
            var ctor = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor?.Invoke(null);
        }
    }
}
