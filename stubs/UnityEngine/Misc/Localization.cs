// Stand-in for Unity's Localization package (UnityEngine.Localization and .Settings, .Tables, .Components, .Pseudo, .SmartFormat.*).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations {
    public enum AsyncOperationStatus { None, Succeeded, Failed }
    // Always complete here: yielding it in a coroutine goes on at once.
    public struct AsyncOperationHandle<TObject> : IEnumerator {
        private readonly TObject m_Result;
        public AsyncOperationHandle(TObject result) { m_Result = result; }
        public TObject Result => m_Result;
        /// <summary>
        /// True even for a default handle; in Unity a default AsyncOperationHandle is invalid.
        /// </summary>
        public bool IsValid() => true;
        public AsyncOperationStatus Status => AsyncOperationStatus.Succeeded;
        public TObject WaitForCompletion() => m_Result;
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => false;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.Localization {
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier> {
        [SerializeField] private string m_Code;
        public LocaleIdentifier(string code) { m_Code = code ?? ""; }
        public string Code => m_Code ?? "";
        public System.Globalization.CultureInfo CultureInfo {
            get { try { return System.Globalization.CultureInfo.GetCultureInfo(Code); } catch (Exception) { return null; } }
        }
        public static implicit operator LocaleIdentifier(string code) => new LocaleIdentifier(code);
        public bool Equals(LocaleIdentifier other) => string.Equals(Code, other.Code, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => obj is LocaleIdentifier o && Equals(o);
        public override int GetHashCode() => Code.ToLowerInvariant().GetHashCode();
        public static bool operator ==(LocaleIdentifier a, LocaleIdentifier b) => a.Equals(b);
        public static bool operator !=(LocaleIdentifier a, LocaleIdentifier b) => !a.Equals(b);
        public override string ToString() => Code;
    }

    public class Locale : ScriptableObject, IComparable<Locale> {
        public LocaleIdentifier Identifier { get; set; }
        public string LocaleName { get; set; }
        public ushort SortOrder { get; set; }
        public static Locale CreateLocale(string code) => CreateLocale(new LocaleIdentifier(code));
        public static Locale CreateLocale(LocaleIdentifier identifier) {
            var l = new Locale();
            l.Identifier = identifier;
            var ci = identifier.CultureInfo;
            l.LocaleName = (ci != null && !string.IsNullOrEmpty(ci.EnglishName) ? ci.EnglishName : identifier.Code) + " (" + identifier.Code + ")";
            return l;
        }
        public int CompareTo(Locale other) => other == null ? 1 : SortOrder != other.SortOrder ? SortOrder.CompareTo(other.SortOrder) : string.CompareOrdinal(LocaleName, other.LocaleName);
        public override string ToString() => LocaleName;
    }

    public abstract class LocalizedReference {
        public TableReference TableReference { get; set; }
        public TableEntryReference TableEntryReference { get; set; }
        public Locale LocaleOverride { get; set; }
        public bool WaitForCompletion { get; set; }
        public bool IsEmpty => TableReference.IsEmpty || TableEntryReference.IsEmpty;
        public override string ToString() => "[" + TableReference + "]" + TableEntryReference;
    }

    // Text comes from LocalizationSettings.StringDatabase (the key itself when no table holds it), formatted with Arguments.
    [Serializable]
    public class LocalizedString : LocalizedReference, IVariable {
        public delegate void ChangeHandler(string value);
        private readonly List<ChangeHandler> m_Handlers = new List<ChangeHandler>();
        public LocalizedString() { }
        public LocalizedString(TableReference tableReference, TableEntryReference entryReference) { TableReference = tableReference; TableEntryReference = entryReference; }
        public IList<object> Arguments { get; set; }
        public string GetLocalizedString() => GetLocalizedString(Arguments);
        public string GetLocalizedString(params object[] arguments) => GetLocalizedString((IList<object>)arguments);
        public string GetLocalizedString(IList<object> arguments) =>
            LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference, arguments, LocaleOverride);
        public AsyncOperationHandle<string> GetLocalizedStringAsync() => new AsyncOperationHandle<string>(GetLocalizedString());
        public object GetSourceValue() => GetLocalizedString();

        // As in Unity, a new handler is called at once with the current text, then again when the locale changes or on RefreshString.
        public event ChangeHandler StringChanged {
            add {
                if (value == null) return;
                if (m_Handlers.Count == 0) LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
                m_Handlers.Add(value);
                value(GetLocalizedString());
            }
            remove {
                if (!m_Handlers.Remove(value) || m_Handlers.Count > 0) return;
                LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
            }
        }
        private void OnLocaleChanged(Locale locale) => RefreshString();
        public bool RefreshString() {
            if (m_Handlers.Count == 0) return false;
            string s = GetLocalizedString();
            foreach (var h in m_Handlers.ToArray()) h(s);
            return true;
        }
    }
}

namespace UnityEngine.Localization.Tables {
    [Serializable]
    public struct TableReference : IEquatable<TableReference> {
        public string TableCollectionName { get; private set; }
        public Guid TableCollectionNameGuid { get; private set; }
        public bool IsEmpty => string.IsNullOrEmpty(TableCollectionName) && TableCollectionNameGuid == Guid.Empty;
        public static implicit operator TableReference(string tableCollectionName) => new TableReference { TableCollectionName = tableCollectionName };
        public static implicit operator TableReference(Guid guid) => new TableReference { TableCollectionNameGuid = guid };
        public static implicit operator string(TableReference r) => r.TableCollectionName;
        public bool Equals(TableReference other) => TableCollectionName == other.TableCollectionName && TableCollectionNameGuid == other.TableCollectionNameGuid;
        public override bool Equals(object obj) => obj is TableReference o && Equals(o);
        public override int GetHashCode() => (TableCollectionName ?? "").GetHashCode();
        public override string ToString() => TableCollectionName ?? TableCollectionNameGuid.ToString();
    }

    [Serializable]
    public struct TableEntryReference : IEquatable<TableEntryReference> {
        public enum Type { Empty, Name, Id }
        public string Key { get; private set; }
        public long KeyId { get; private set; }
        public Type ReferenceType { get; private set; }
        public bool IsEmpty => ReferenceType == Type.Empty;
        public static implicit operator TableEntryReference(string key) => string.IsNullOrEmpty(key) ? default : new TableEntryReference { Key = key, ReferenceType = Type.Name };
        public static implicit operator TableEntryReference(long keyId) => keyId == 0 ? default : new TableEntryReference { KeyId = keyId, ReferenceType = Type.Id };
        public static implicit operator string(TableEntryReference r) => r.Key;
        public bool Equals(TableEntryReference other) => ReferenceType == other.ReferenceType && Key == other.Key && KeyId == other.KeyId;
        public override bool Equals(object obj) => obj is TableEntryReference o && Equals(o);
        public override int GetHashCode() => (Key ?? "").GetHashCode() ^ KeyId.GetHashCode();
        public override string ToString() => ReferenceType == Type.Id ? KeyId.ToString() : Key ?? "";
    }
}

namespace UnityEngine.Localization.Settings {
    public class LocalesProvider {
        private readonly List<Locale> m_Locales = new List<Locale>();
        public List<Locale> Locales => m_Locales;
        public Locale GetLocale(LocaleIdentifier id) => m_Locales.Find(l => l.Identifier == id);
        public Locale GetLocale(string code) => GetLocale(new LocaleIdentifier(code));
        public void AddLocale(Locale locale) { if (locale != null && !m_Locales.Contains(locale)) m_Locales.Add(locale); }
    }

    // Stand-in only (host): SetEntry/ClearEntries fill the string tables; an entry set for a locale code wins over one set for all.
    public class LocalizedStringDatabase {
        private readonly Dictionary<string, string> m_Entries = new Dictionary<string, string>();
        public SmartFormat.SmartFormatter SmartFormatter { get; } = new SmartFormat.SmartFormatter();
        public TableReference DefaultTable { get; set; }
        private static string Id(string locale, string table, string key) => (locale ?? "*") + "\u0001" + table + "\u0001" + key;
        public void SetEntry(string table, string key, string value, string localeCode = null) => m_Entries[Id(localeCode, table, key)] = value;
        public bool TryGetEntry(TableReference table, TableEntryReference entry, out string value, Locale locale = null) {
            locale ??= LocalizationSettings.SelectedLocale;
            string t = table.IsEmpty ? DefaultTable.TableCollectionName : table.TableCollectionName;
            string k = entry.ToString();
            return (locale != null && m_Entries.TryGetValue(Id(locale.Identifier.Code, t, k), out value)) || m_Entries.TryGetValue(Id(null, t, k), out value);
        }
        public string GetLocalizedString(TableEntryReference tableEntryReference, Locale locale = null) => GetLocalizedString(DefaultTable, tableEntryReference, null, locale);
        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null) => GetLocalizedString(tableReference, tableEntryReference, null, locale);
        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments, Locale locale = null) {
            // A missing entry falls back to the key text (an Id reference to its number), and that
            // text is still formatted; Unity by default shows a "No translation found" message
            // instead.
            string format = TryGetEntry(tableReference, tableEntryReference, out string v, locale) ? v : tableEntryReference.ToString();
            return SmartFormatter.Format(format, arguments);
        }
        public AsyncOperationHandle<string> GetLocalizedStringAsync(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments = null, Locale locale = null)
            => new AsyncOperationHandle<string>(GetLocalizedString(tableReference, tableEntryReference, arguments, locale));
    }

    // The project's settings: English ("en", "English (en)") selected, and the other languages that the game names available.
    public class LocalizationSettings : ScriptableObject {
        private static readonly LocalizationSettings s_Instance = new LocalizationSettings();
        private static readonly LocalesProvider s_Locales = new LocalesProvider();
        private static readonly LocalizedStringDatabase s_Strings = new LocalizedStringDatabase();
        private static Locale s_Selected;
        static LocalizationSettings() {
            var en = new Locale { Identifier = "en", LocaleName = "English (en)" };
            s_Locales.AddLocale(en);
            s_Locales.AddLocale(Locale.CreateLocale("zh-Hans"));
            s_Locales.AddLocale(Locale.CreateLocale("zh-Hant"));
            s_Selected = en;
        }
        // Stand-in only: a new start selects English again.
        internal static void Reset() => s_Selected = s_Locales.GetLocale("en");
        public static LocalizationSettings Instance => s_Instance;
        public static LocalesProvider AvailableLocales => s_Locales;
        public static LocalizedStringDatabase StringDatabase => s_Strings;
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation => new AsyncOperationHandle<LocalizationSettings>(s_Instance);
        public static event Action<Locale> SelectedLocaleChanged;
        public static Locale SelectedLocale {
            get => s_Selected;
            set { if (s_Selected == value) return; s_Selected = value; SelectedLocaleChanged?.Invoke(value); }
        }
    }
}

namespace UnityEngine.Localization.Components {
    public abstract class LocalizedMonoBehaviour : MonoBehaviour { }

    public class LocalizeStringEvent : LocalizedMonoBehaviour {
        [Serializable] public class UnityEventString : UnityEvent<string> { }
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private UnityEventString m_UpdateString = new UnityEventString();
        private bool m_Listening;
        public void RefreshString() { if (m_StringReference != null) UpdateString(m_StringReference.GetLocalizedString()); }
        public void SetEntry(string entryName) { m_StringReference.TableEntryReference = entryName; RefreshString(); }
        protected virtual void UpdateString(string value) => m_UpdateString.Invoke(value);
        private void Listen() { if (m_Listening || m_StringReference == null) return; m_StringReference.StringChanged += UpdateString; m_Listening = true; }
        private void Unlisten() { if (!m_Listening) return; m_StringReference.StringChanged -= UpdateString; m_Listening = false; }
        protected virtual void OnEnable() => Listen();
        protected virtual void OnDisable() => Unlisten();
    }
}

namespace UnityEngine.Localization.Pseudo {
    public interface IPseudoLocalizationMethod { string Transform(string input); }

    // Applies its methods in order (none by default, so the text comes back as given).
    public class PseudoLocale : Locale {
        public List<IPseudoLocalizationMethod> Methods { get; } = new List<IPseudoLocalizationMethod>();
        public string GetPseudoString(string input) {
            foreach (var m in Methods) input = m.Transform(input);
            return input;
        }
    }
}

namespace UnityEngine.Localization.SmartFormat.PersistentVariables {
    public interface IVariable { object GetSourceValue(); }
    public interface IVariableGroup { bool TryGetValue(string key, out IVariable value); }
    [Serializable] public class StringVariable : IVariable { public string Value { get; set; } public object GetSourceValue() => Value; }
    [Serializable] public class IntVariable : IVariable { public int Value { get; set; } public object GetSourceValue() => Value; }

    public class VariablesGroupAsset : ScriptableObject, IVariableGroup {
        private readonly Dictionary<string, IVariable> m_Variables = new Dictionary<string, IVariable>();
        public int Count => m_Variables.Count;
        public IEnumerable<string> Keys => m_Variables.Keys;
        // A missing name reads as null (Unity throws), so code testing "as LocalizedString" takes its no-variable path.
        public IVariable this[string name] { get => m_Variables.TryGetValue(name, out var v) ? v : null; set => m_Variables[name] = value; }
        public void Add(string name, IVariable variable) => m_Variables.Add(name, variable);
        public bool Remove(string name) => m_Variables.Remove(name);
        public bool ContainsKey(string name) => m_Variables.ContainsKey(name);
        public bool TryGetValue(string name, out IVariable value) => m_Variables.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Localization.SmartFormat.Core.Extensions {
    public interface ISource { }
    public interface IFormatter { }
}

namespace UnityEngine.Localization.SmartFormat.Extensions {
    using UnityEngine.Localization.SmartFormat.Core.Extensions;

    public class PersistentVariablesSource : ISource {
        private readonly Dictionary<string, VariablesGroupAsset> m_Groups = new Dictionary<string, VariablesGroupAsset>();
        public int Count => m_Groups.Count;
        public IEnumerable<string> Keys => m_Groups.Keys;
        // A missing group is made empty on first read (Unity throws), so its variables read as null.
        public VariablesGroupAsset this[string name] {
            get { if (!m_Groups.TryGetValue(name, out var g)) m_Groups[name] = g = new VariablesGroupAsset { name = name }; return g; }
            set => m_Groups[name] = value;
        }
        public void Add(string name, VariablesGroupAsset group) => m_Groups[name] = group;
        public bool Remove(string name) => m_Groups.Remove(name);
        public bool ContainsKey(string name) => m_Groups.ContainsKey(name);
        public bool TryGetValue(string name, out VariablesGroupAsset value) => m_Groups.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Localization.SmartFormat {
    using UnityEngine.Localization.SmartFormat.Core.Extensions;
    using UnityEngine.Localization.SmartFormat.Extensions;

    // A small subset of Smart.Format: "{name}" / "{name:...}" take a dictionary argument's value (or a persistent variable
    // "group.name"), "{0}" the argument at that index; anything else is left as written.
    public class SmartFormatter {
        public List<ISource> SourceExtensions { get; } = new List<ISource> { new PersistentVariablesSource() };
        public List<IFormatter> FormatterExtensions { get; } = new List<IFormatter>();
        public T GetSourceExtension<T>() where T : class, ISource { foreach (var s in SourceExtensions) if (s is T t) return t; return null; }
        public T GetFormatterExtension<T>() where T : class, IFormatter { foreach (var f in FormatterExtensions) if (f is T t) return t; return null; }

        public string Format(string format, IList<object> args) {
            if (string.IsNullOrEmpty(format) || format.IndexOf('{') < 0) return format ?? "";
            var sb = new StringBuilder();
            int i = 0;
            while (i < format.Length) {
                int open = format.IndexOf('{', i);
                if (open < 0) { sb.Append(format, i, format.Length - i); break; }
                int close = format.IndexOf('}', open + 1);
                if (close < 0) { sb.Append(format, i, format.Length - i); break; }
                sb.Append(format, i, open - i);
                string inner = format.Substring(open + 1, close - open - 1);
                int colon = inner.IndexOf(':');
                // Everything after the first colon is dropped, so "{0:D3}" with 7 gives "7" and
                // "{0:plural:...}" gives the bare number; Smart.Format would apply the format or
                // named formatter, giving "007" for the first.
                string selector = (colon >= 0 ? inner.Substring(0, colon) : inner).Trim();
                sb.Append(TryResolve(selector, args, out string value) ? value : format.Substring(open, close - open + 1));
                i = close + 1;
            }
            return sb.ToString();
        }

        private bool TryResolve(string selector, IList<object> args, out string value) {
            value = null;
            if (args != null) {
                if (int.TryParse(selector, out int index) && index >= 0 && index < args.Count) { value = args[index]?.ToString() ?? ""; return true; }
                foreach (var a in args) {
                    if (a is IDictionary<string, string> ds && ds.TryGetValue(selector, out var s)) { value = s ?? ""; return true; }
                    if (a is IDictionary<string, object> d && d.TryGetValue(selector, out var o)) { value = o?.ToString() ?? ""; return true; }
                    if (a is IDictionary dict && dict.Contains(selector)) { value = dict[selector]?.ToString() ?? ""; return true; }
                }
            }
            // Only the first dot splits the selector: "a.b.c" looks up a variable literally named
            // "b.c" in group "a", while Smart.Format would walk each step in turn.
            int dot = selector.IndexOf('.');
            var vars = GetSourceExtension<PersistentVariablesSource>();
            if (dot > 0 && vars != null && vars.TryGetValue(selector.Substring(0, dot), out var group)
                && group.TryGetValue(selector.Substring(dot + 1), out var variable) && variable != null) {
                value = variable.GetSourceValue()?.ToString() ?? "";
                return true;
            }
            return false;
        }
    }
}
