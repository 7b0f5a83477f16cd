// Stand-in for SmartConsole (in-game developer console): CommandBehaviour, [Command] and the command registry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace SmartConsole
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public string Name;
        public string Description;
        public CommandAttribute() { }
        public CommandAttribute(string name, string description = null) { Name = name; Description = description; }
    }

    public class CommandBehaviour : MonoBehaviour
    {
        protected virtual void Start() => CommandRegistry.Register(this);
    }

    // Stand-in-only entry point for the host: CommandRegistry.Execute("SaveGame") runs a registered [Command].
    public static class CommandRegistry
    {
        class Entry { public object Target; public MethodInfo Method; }
        static readonly Dictionary<string, Entry> commands = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);


        public static void Register(object target) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var m in target.GetType().GetMethods(flags)) {
                var attr = m.GetCustomAttribute<CommandAttribute>();
                if (attr == null) continue;
                commands[string.IsNullOrEmpty(attr.Name) ? m.Name : attr.Name] = new Entry { Target = m.IsStatic ? null : target, Method = m };
            }
        }


        // Splits the line (double quotes group words), finds the command by name (case-insensitive),
        // converts the arguments to the parameter types and invokes it. Returns the method's result, if any.
        public static object Execute(string line) {
            var parts = Split(line);
            if (parts.Count == 0) throw new ArgumentException("empty command line");
            if (!commands.TryGetValue(parts[0], out var entry))
                throw new KeyNotFoundException("unknown command: " + parts[0]);
            if (entry.Target is UnityEngine.Object uo && uo == null) {
                commands.Remove(parts[0]);
                throw new InvalidOperationException("command's object was destroyed: " + parts[0]);
            }
            var ps = entry.Method.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) {
                if (i + 1 < parts.Count) args[i] = Convert(parts[i + 1], ps[i].ParameterType);
                else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
                else throw new ArgumentException($"command {parts[0]} needs argument '{ps[i].Name}'");
            }
            return entry.Method.Invoke(entry.Target, args);
        }

        static object Convert(string s, Type t) {
            var inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return s;
            if (t == typeof(int)) return int.Parse(s, inv);
            if (t == typeof(float)) return float.Parse(s, inv);
            if (t == typeof(double)) return double.Parse(s, inv);
            if (t == typeof(long)) return long.Parse(s, inv);
            if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("on", StringComparison.OrdinalIgnoreCase);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            return System.Convert.ChangeType(s, t, inv);
        }

        static List<string> Split(string line) {
            var parts = new List<string>();
            var cur = new System.Text.StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line ?? "") {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted) { if (any) parts.Add(cur.ToString()); cur.Clear(); any = false; }
                else { cur.Append(c); any = true; }
            }
            if (any) parts.Add(cur.ToString());
            return parts;
        }
    }
}
