// Stand-in for Pixel Crushers Dialogue System's Lua layer (Lua, Lua.Result, DialogueLua, SymbolExtensions): a small Lua interpreter.
// The game both calls Lua.Run and writes `using PixelCrushers.DialogueSystem.Lua;`, and one assembly cannot hold a type and a
// namespace of the same full name: so the namespace PixelCrushers.DialogueSystem.Lua holds the Lua value types, and the
// Lua class itself lives in PixelCrushers (the game's files that call it import both namespaces).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Lua;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.Lua {
    /// <summary>
    /// Every key is stored as a string, so t[1] and t["1"] are one entry here. Lua keeps number
    /// keys and string keys apart.
    /// </summary>
    public class LuaTable : Dictionary<string, object> { }
    public delegate object LuaFunction(object[] args);

    public class LuaException : Exception {
        public LuaException(string message) : base(message) { }
    }
}

namespace PixelCrushers {
    public sealed class Lua {
        public struct Result {
            public readonly object luaValue;
            public Result(object value) { luaValue = value; }
            public bool isNull => luaValue == null;
            public string asString => ToStr(luaValue);
            public double asDouble => luaValue is double d ? d
                : luaValue is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var p) ? p : 0;
            public int asInt => (int)Math.Truncate(asDouble);
            public bool asBool => luaValue is bool b ? b
                : luaValue is string s ? string.Equals(s, "true", StringComparison.OrdinalIgnoreCase)
                : luaValue is double d && d != 0;
            public override string ToString() => asString;
        }

        public static readonly Result noResult = new Result(null);
        public static bool wasInvoked { get; set; }

        internal static readonly LuaTable globals = CreateGlobals();
        static System.Random random = new System.Random();

        public static Result Run(string luaCode, bool debug = false, bool allowExceptions = false) {
            if (string.IsNullOrEmpty(luaCode)) return noResult;
            wasInvoked = true;
            try {
                var block = new LuaParser(luaCode).ParseChunk();
                var ret = block();
                var result = new Result(ret != null && ret.Length > 0 ? ret[0] : null);
                if (debug) Debug.Log("Dialogue System: Lua(" + luaCode + ") => " + result.asString);
                return result;
            } catch (Exception e) {
                if (allowExceptions) throw;
                Debug.LogWarning("Dialogue System: Lua code '" + luaCode + "' threw exception '" + e.Message + "'");
                return noResult;
            }
        }

        public static bool IsTrue(string luaCondition, bool debug = false, bool allowExceptions = false) {
            if (string.IsNullOrWhiteSpace(luaCondition)) return true;
            return Truthy(Run("return " + luaCondition, debug, allowExceptions).luaValue);
        }

        public static void RegisterFunction(string functionName, object target, MethodInfo method) {
            if (string.IsNullOrEmpty(functionName) || method == null) return;
            globals[functionName] = (LuaFunction)(args => CallMethod(target, method, args));
        }

        public static void UnregisterFunction(string functionName) {
            if (functionName != null) globals.Remove(functionName);
        }

        static object CallMethod(object target, MethodInfo method, object[] args) {
            var ps = method.GetParameters();
            var call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) {
                if (i < args.Length) call[i] = ConvertTo(args[i], ps[i].ParameterType);
                else call[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : ConvertTo(null, ps[i].ParameterType);
            }
            try {
                return Normalize(method.Invoke(method.IsStatic ? null : target, call));
            } catch (TargetInvocationException e) when (e.InnerException != null) {
                throw e.InnerException;
            }
        }

        internal static object ConvertTo(object v, Type t) {
            if (t == typeof(object)) return v;
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (t == typeof(string)) return ToStr(v);
            if (t == typeof(bool)) return Truthy(v);
            if (t.IsEnum) return v is string es ? Enum.Parse(t, es, true) : Enum.ToObject(t, (long)ToNumber(v));
            return Convert.ChangeType(ToNumber(v), t, CultureInfo.InvariantCulture);
        }

        internal static object Normalize(object v) {
            switch (v) {
                case null: return null;
                case double _: case string _: case bool _: case LuaTable _: case LuaFunction _: return v;
                case int _: case long _: case float _: case short _: case byte _: case uint _: case ulong _: case sbyte _: case ushort _: case decimal _:
                    return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case Enum _: return v.ToString();
                default: return v;
            }
        }

        internal static bool Truthy(object v) => !(v == null || (v is bool b && !b));

        internal static string ToStr(object v) {
            switch (v) {
                case null: return "nil";
                case bool b: return b ? "true" : "false";
                case double d:
                    if (d == Math.Floor(d) && Math.Abs(d) < 1e15) return ((long)d).ToString(CultureInfo.InvariantCulture);
                    return d.ToString("R", CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }

        internal static double ToNumber(object v) {
            if (v is double d) return d;
            if (v is string s && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var p)) return p;
            throw new LuaException("attempt to perform arithmetic on a " + TypeName(v) + " value");
        }

        internal static string TypeName(object v) => v == null ? "nil" : v is double ? "number" : v is string ? "string"
            : v is bool ? "boolean" : v is LuaTable ? "table" : v is LuaFunction ? "function" : "userdata";

        static LuaTable CreateGlobals() {
            var g = new LuaTable();
            // Only the Variable table and a few math and conversion functions exist. The Dialogue
            // System's Lua environment also holds Actor, Item, Location and Conversation tables
            // and Lua's string and table libraries.
            g["Variable"] = DialogueLua.variables;
            var math = new LuaTable();
            math["random"] = (LuaFunction)(a => {
                if (a.Length == 0) return random.NextDouble();
                int lo = a.Length > 1 ? (int)ToNumber(a[0]) : 1, hi = (int)ToNumber(a[a.Length > 1 ? 1 : 0]);
                return (double)random.Next(lo, hi + 1);
            });
            math["randomseed"] = (LuaFunction)(a => { random = new System.Random(a.Length > 0 ? ToNumber(a[0]).GetHashCode() : 0); return null; });
            math["floor"] = (LuaFunction)(a => Math.Floor(ToNumber(a[0])));
            math["ceil"] = (LuaFunction)(a => Math.Ceiling(ToNumber(a[0])));
            math["abs"] = (LuaFunction)(a => Math.Abs(ToNumber(a[0])));
            math["min"] = (LuaFunction)(a => Math.Min(ToNumber(a[0]), ToNumber(a[1])));
            math["max"] = (LuaFunction)(a => Math.Max(ToNumber(a[0]), ToNumber(a[1])));
            g["math"] = math;
            g["tostring"] = (LuaFunction)(a => ToStr(a.Length > 0 ? a[0] : null));
            g["tonumber"] = (LuaFunction)(a => a.Length > 0 && a[0] is string s
                && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : a.Length > 0 && a[0] is double ? a[0] : null);
            g["print"] = (LuaFunction)(a => { Debug.Log(string.Join("\t", Array.ConvertAll(a, ToStr))); return null; });
            return g;
        }
    }

    // Parses Lua source into closures: statements return null, or the returned values.
    internal sealed class LuaParser {
        enum K { Num, Str, Name, Op, End }
        struct Tok { public K k; public string s; public double n; }
        class Ref { public Func<object> get; public Action<object> set; public bool isCall; }

        readonly List<Tok> toks = new List<Tok>();
        int p;
        static readonly string[] ops = { "...", "==", "~=", "<=", ">=", "..", "+", "-", "*", "/", "%", "^", "#", "<", ">", "=",
            "(", ")", "{", "}", "[", "]", ";", ":", ",", "." };

        public LuaParser(string src) { Lex(src); }

        void Lex(string s) {
            int i = 0;
            while (i < s.Length) {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                // A block comment such as --[[ ... ]] is skipped only to the end of its first line
                // here. Lua skips it up to the closing brackets, so a multi-line one leaves its
                // later lines to be parsed as code.
                if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1]))) {
                    int st = i;
                    if (c == '0' && i + 1 < s.Length && (s[i + 1] == 'x' || s[i + 1] == 'X')) {
                        i += 2; while (i < s.Length && Uri.IsHexDigit(s[i])) i++;
                        toks.Add(new Tok { k = K.Num, n = Convert.ToInt64(s.Substring(st + 2, i - st - 2), 16) }); continue;
                    }
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == 'e' || s[i] == 'E'
                        || ((s[i] == '-' || s[i] == '+') && (s[i - 1] == 'e' || s[i - 1] == 'E')))) i++;
                    toks.Add(new Tok { k = K.Num, n = double.Parse(s.Substring(st, i - st), CultureInfo.InvariantCulture) });
                    continue;
                }
                if (char.IsLetter(c) || c == '_') {
                    int st = i; while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    toks.Add(new Tok { k = K.Name, s = s.Substring(st, i - st) }); continue;
                }
                if (c == '"' || c == '\'') {
                    var sb = new StringBuilder(); i++;
                    while (i < s.Length && s[i] != c) {
                        if (s[i] == '\\' && i + 1 < s.Length) {
                            char e = s[++i];
                            // A backslash before any other character keeps only that character. So
                            // a decimal escape such as \65 comes out as the digits themselves,
                            // while Lua reads it as a character code.
                            sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e);
                        } else sb.Append(s[i]);
                        i++;
                    }
                    if (i >= s.Length) throw new LuaException("unfinished string");
                    i++; toks.Add(new Tok { k = K.Str, s = sb.ToString() }); continue;
                }
                if (c == '[' && i + 1 < s.Length && s[i + 1] == '[') {
                    int end = s.IndexOf("]]", i + 2, StringComparison.Ordinal);
                    if (end < 0) throw new LuaException("unfinished long string");
                    // The text is taken verbatim between the brackets. Lua also drops a newline
                    // directly after the opening [[ and allows level markers such as [==[, which
                    // this lexer does not read as one string.
                    toks.Add(new Tok { k = K.Str, s = s.Substring(i + 2, end - i - 2) }); i = end + 2; continue;
                }
                string op = null;
                foreach (var o in ops) if (string.CompareOrdinal(s, i, o, 0, o.Length) == 0) { op = o; break; }
                if (op == null) throw new LuaException("unexpected symbol near '" + c + "'");
                toks.Add(new Tok { k = K.Op, s = op }); i += op.Length;
            }
            toks.Add(new Tok { k = K.End });
        }

        Tok Peek => toks[p];
        bool IsOp(string o) => Peek.k == K.Op && Peek.s == o;
        bool IsWord(string w) => Peek.k == K.Name && Peek.s == w;
        bool AcceptOp(string o) { if (IsOp(o)) { p++; return true; } return false; }
        bool AcceptWord(string w) { if (IsWord(w)) { p++; return true; } return false; }
        void ExpectOp(string o) { if (!AcceptOp(o)) throw Err("'" + o + "' expected"); }
        void ExpectWord(string w) { if (!AcceptWord(w)) throw Err("'" + w + "' expected"); }
        LuaException Err(string msg) => new LuaException(msg + " near '" + (Peek.k == K.End ? "<eof>" : Peek.k == K.Num ? Lua.ToStr(Peek.n) : Peek.s) + "'");
        string Name() { if (Peek.k != K.Name) throw Err("<name> expected"); return toks[p++].s; }

        public Func<object[]> ParseChunk() {
            var b = ParseBlock();
            if (Peek.k != K.End) throw Err("'<eof>' expected");
            return b;
        }

        bool BlockEnds => Peek.k == K.End || IsWord("end") || IsWord("else") || IsWord("elseif");

        Func<object[]> ParseBlock() {
            var list = new List<Func<object[]>>();
            while (!BlockEnds) {
                if (AcceptOp(";")) continue;
                if (AcceptWord("return")) {
                    var exprs = new List<Func<object>>();
                    if (!BlockEnds && !IsOp(";")) { exprs.Add(ParseExpr(0)); while (AcceptOp(",")) exprs.Add(ParseExpr(0)); }
                    AcceptOp(";");
                    list.Add(() => exprs.ConvertAll(e => e()).ToArray());
                    break;
                }
                list.Add(ParseStatement());
            }
            return () => {
                foreach (var s in list) { var r = s(); if (r != null) return r; }
                return null;
            };
        }

        /// <summary>
        /// Only if, local, assignment and call statements are parsed. while, for, repeat and
        /// function definitions end in a syntax error, as do method calls with a colon, all of
        /// which Lua accepts.
        /// </summary>
        Func<object[]> ParseStatement() {
            if (AcceptWord("if")) {
                var conds = new List<Func<object>>(); var blocks = new List<Func<object[]>>();
                conds.Add(ParseExpr(0)); ExpectWord("then"); blocks.Add(ParseBlock());
                Func<object[]> elseBlock = null;
                while (true) {
                    if (AcceptWord("elseif")) { conds.Add(ParseExpr(0)); ExpectWord("then"); blocks.Add(ParseBlock()); }
                    else if (AcceptWord("else")) { elseBlock = ParseBlock(); ExpectWord("end"); break; }
                    else { ExpectWord("end"); break; }
                }
                return () => {
                    for (int i = 0; i < conds.Count; i++) if (Lua.Truthy(conds[i]())) return blocks[i]();
                    return elseBlock?.Invoke();
                };
            }
            if (AcceptWord("local")) {
                string name = Name();
                Func<object> val = AcceptOp("=") ? ParseExpr(0) : () => null;
                // The value goes into the globals table, so it outlives the block and can
                // overwrite a global of the same name. In Lua a local is scoped to its block.
                return () => { Lua.globals[name] = val(); return null; };
            }
            var target = ParsePrefix();
            if (AcceptOp("=")) {
                if (target.set == null) throw Err("cannot assign");
                var val = ParseExpr(0);
                return () => { target.set(val()); return null; };
            }
            if (!target.isCall) throw Err("syntax error");
            return () => { target.get(); return null; };
        }

        Ref ParsePrefix() {
            Ref r;
            if (AcceptOp("(")) {
                var inner = ParseExpr(0); ExpectOp(")");
                r = new Ref { get = inner };
            } else {
                string name = Name();
                r = new Ref { get = () => Lua.globals.TryGetValue(name, out var v) ? v : null, set = v => SetIn(Lua.globals, name, v) };
            }
            while (true) {
                if (IsOp("[") || IsOp(".")) {
                    Func<object> key;
                    if (AcceptOp(".")) { var n = Name(); key = () => n; } else { p++; key = ParseExpr(0); ExpectOp("]"); }
                    var owner = r.get;
                    r = new Ref {
                        get = () => { var t = AsTable(owner(), key()); return t.TryGetValue(Key(key()), out var v) ? v : null; },
                        set = v => SetIn(AsTable(owner(), key()), Key(key()), v)
                    };
                } else if (IsOp("(") || Peek.k == K.Str) {
                    var args = new List<Func<object>>();
                    if (Peek.k == K.Str) { var s = toks[p++].s; args.Add(() => s); } else {
                        p++;
                        if (!IsOp(")")) { args.Add(ParseExpr(0)); while (AcceptOp(",")) args.Add(ParseExpr(0)); }
                        ExpectOp(")");
                    }
                    var fn = r.get;
                    r = new Ref {
                        isCall = true,
                        get = () => {
                            var f = fn() as LuaFunction;
                            if (f == null) throw new LuaException("attempt to call a " + Lua.TypeName(fn()) + " value");
                            return f(args.ConvertAll(a => a()).ToArray());
                        }
                    };
                } else return r;
            }
        }

        static LuaTable AsTable(object o, object key) {
            if (o is LuaTable t) return t;
            throw new LuaException("attempt to index a " + Lua.TypeName(o) + " value (key '" + Lua.ToStr(key) + "')");
        }
        static string Key(object k) => k is string s ? s : Lua.ToStr(k);
        static void SetIn(LuaTable t, string key, object v) { if (v == null) t.Remove(key); else t[key] = v; }

        static readonly Dictionary<string, (int l, int r)> binary = new Dictionary<string, (int, int)> {
            ["or"] = (1, 1), ["and"] = (2, 2), ["<"] = (3, 3), [">"] = (3, 3), ["<="] = (3, 3), [">="] = (3, 3), ["~="] = (3, 3),
            ["=="] = (3, 3), [".."] = (5, 4), ["+"] = (6, 6), ["-"] = (6, 6), ["*"] = (7, 7), ["/"] = (7, 7), ["%"] = (7, 7), ["^"] = (10, 9)
        };

        Func<object> ParseExpr(int limit) {
            Func<object> left;
            if (AcceptWord("not")) { var e = ParseExpr(8); left = () => !Lua.Truthy(e()); }
            else if (AcceptOp("-")) { var e = ParseExpr(8); left = () => -Lua.ToNumber(e()); }
            else if (AcceptOp("#")) {
                var e = ParseExpr(8);
                // A table's length is its count of all entries, so {x=1} gives 1. Lua's # gives 0
                // there, since it measures only the array part.
                left = () => { var v = e(); return v is string s ? s.Length : v is LuaTable t ? (double)t.Count : throw new LuaException("attempt to get length"); };
            } else left = ParseSimple();
            while (true) {
                string op = Peek.k == K.Op || (Peek.k == K.Name && (Peek.s == "and" || Peek.s == "or")) ? Peek.s : null;
                if (op == null || !binary.TryGetValue(op, out var pr) || pr.l <= limit) return left;
                p++;
                var a = left; var b = ParseExpr(pr.r);
                left = Binary(op, a, b);
            }
        }

        static Func<object> Binary(string op, Func<object> a, Func<object> b) {
            switch (op) {
                case "or": return () => { var x = a(); return Lua.Truthy(x) ? x : b(); };
                case "and": return () => { var x = a(); return Lua.Truthy(x) ? b() : x; };
                case "==": return () => Eq(a(), b());
                case "~=": return () => !Eq(a(), b());
                case "<": return () => Cmp(a(), b()) < 0;
                case ">": return () => Cmp(a(), b()) > 0;
                case "<=": return () => Cmp(a(), b()) <= 0;
                case ">=": return () => Cmp(a(), b()) >= 0;
                case "..": return () => Cat(a()) + Cat(b());
                case "+": return () => Lua.ToNumber(a()) + Lua.ToNumber(b());
                case "-": return () => Lua.ToNumber(a()) - Lua.ToNumber(b());
                case "*": return () => Lua.ToNumber(a()) * Lua.ToNumber(b());
                case "/": return () => Lua.ToNumber(a()) / Lua.ToNumber(b());
                case "%": return () => { double x = Lua.ToNumber(a()), y = Lua.ToNumber(b()); return x - Math.Floor(x / y) * y; };
                default: return () => Math.Pow(Lua.ToNumber(a()), Lua.ToNumber(b()));
            }
        }

        static string Cat(object v) => v is string || v is double ? Lua.ToStr(v) : throw new LuaException("attempt to concatenate a " + Lua.TypeName(v) + " value");
        static bool Eq(object x, object y) => x == null ? y == null : x.Equals(y);
        static int Cmp(object x, object y) {
            if (x is double dx && y is double dy) return dx.CompareTo(dy);
            if (x is string sx && y is string sy) return string.CompareOrdinal(sx, sy);
            throw new LuaException("attempt to compare " + Lua.TypeName(x) + " with " + Lua.TypeName(y));
        }

        Func<object> ParseSimple() {
            var t = Peek;
            if (t.k == K.Num) { p++; object n = t.n; return () => n; }
            if (t.k == K.Str) { p++; object s = t.s; return () => s; }
            if (AcceptWord("nil")) return () => null;
            if (AcceptWord("true")) return () => true;
            if (AcceptWord("false")) return () => false;
            if (AcceptOp("{")) {
                var items = new List<(Func<object> k, Func<object> v)>();
                int index = 1;
                while (!AcceptOp("}")) {
                    if (Peek.k == K.Name && toks[p + 1].k == K.Op && toks[p + 1].s == "=") {
                        var n = Name(); p++; items.Add((() => n, ParseExpr(0)));
                    } else if (AcceptOp("[")) {
                        var k = ParseExpr(0); ExpectOp("]"); ExpectOp("="); items.Add((k, ParseExpr(0)));
                    } else { object i = (double)index++; items.Add((() => i, ParseExpr(0))); }
                    if (!AcceptOp(",")) AcceptOp(";");
                }
                return () => { var tbl = new LuaTable(); foreach (var it in items) SetIn(tbl, Key(it.k()), it.v()); return tbl; };
            }
            return ParsePrefix().get;
        }
    }

}

namespace PixelCrushers.DialogueSystem {
    public static class DialogueLua {
        internal static readonly LuaTable variables = new LuaTable();

        public static string StringToTableIndex(string s) {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            var sb = new StringBuilder(s.Length);
            foreach (var c in s) sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            return sb.ToString();
        }


        public static PixelCrushers.Lua.Result GetVariable(string variable) =>
            new PixelCrushers.Lua.Result(variables.TryGetValue(StringToTableIndex(variable), out var v) ? v : null);

        public static T GetVariable<T>(string variable, T defaultValue) {
            var r = GetVariable(variable);
            if (r.isNull) return defaultValue;
            try { return (T)PixelCrushers.Lua.ConvertTo(r.luaValue, typeof(T)); } catch (Exception) { return defaultValue; }
        }

        public static void SetVariable(string variable, object value) {
            var key = StringToTableIndex(variable);
            value = PixelCrushers.Lua.Normalize(value);
            if (value == null) variables.Remove(key); else variables[key] = value;
        }

        // The database's variables at their initial values: all of them, or (reset false) those not set yet.
        internal static void InitialValues(DialogueDatabase db, bool reset) {
            foreach (var v in db?.variables ?? new List<Variable>()) {
                if (!reset && variables.ContainsKey(StringToTableIndex(v.Name))) continue;
                // Each variable is set from its float initial value, whatever its type. The
                // Dialogue System sets text and boolean variables as strings and booleans.
                SetVariable(v.Name, v.InitialFloatValue);
            }
        }

        // The Dialogue System's saver: Lua variables as JSON (numbers, strings, booleans).
        internal static string RecordData() => JsonConvert.SerializeObject(variables);

        // Applying saved variables first resets them to the database's initial values (as the Dialogue System resets its database).
        internal static void ApplyData(string data) {
            // Save data here is a JSON object of the Variable table alone. The Dialogue System
            // records its save data as Lua code covering its other tables as well.
            if (string.IsNullOrEmpty(data)) return;
            variables.Clear();
            InitialValues(DialogueManager.masterDatabase, true);
            foreach (var prop in JObject.Parse(data).Properties()) {
                if (prop.Value is JValue jv && jv.Value != null) variables[prop.Name] = PixelCrushers.Lua.Normalize(jv.Value);
            }
        }
    }

    public static class SymbolExtensions {
        public static MethodInfo GetMethodInfo(Expression<Action> expression) => GetMethodInfo((LambdaExpression)expression);
        public static MethodInfo GetMethodInfo<T>(Expression<Action<T>> expression) => GetMethodInfo((LambdaExpression)expression);

        public static MethodInfo GetMethodInfo(LambdaExpression expression) {
            var body = expression.Body;
            while (body is UnaryExpression u) body = u.Operand;
            if (body is MethodCallExpression call) return call.Method;
            throw new ArgumentException("Invalid expression: not a method call", nameof(expression));
        }
    }
}
