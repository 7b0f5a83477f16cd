// The host: registers the scene builders, loads the first scene, runs the frame loop and plays the input lines.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Host {
    public class GameHost {
        /// <summary>
        /// Each step advances 1/30 s.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public float SettleSeconds = 1f;
        public readonly PrefabData Data;
        readonly TextWriter output;

        public GameHost(TextWriter output = null, string dataFile = null) {
            this.output = output ?? Console.Out;
            Data = new PrefabData(dataFile);
            // Unity seeds its Random anew on each start; the host seeds it from HOST_SEED (default 1) so that a session replays alike
            int seed = int.TryParse(Environment.GetEnvironmentVariable("HOST_SEED"), out var s) ? s : 1;
            UnityEngine.Random.InitState(seed);
            // HOST_TRACE=1 prints six frames for every first-chance exception of these three
            // types, including ones that are caught later.
            if (Environment.GetEnvironmentVariable("HOST_TRACE") == "1")
                AppDomain.CurrentDomain.FirstChanceException += (s, e) => {
                    if (e.Exception is NullReferenceException || e.Exception is ArgumentException || e.Exception is InvalidCastException)
                        this.output.WriteLine("host trace: " + e.Exception.GetType().Name + "\n" + new System.Diagnostics.StackTrace(1, true).ToString().Split('\n').Take(6).Aggregate((a, b) => a + "\n" + b));
                };
        }

        // Registers the builders (build index = the order of NavigationManager.SceneEnums) and loads the first scene.
        public void Start() {
            Scenes.Register(this);
            SceneManager.LoadScene(0);
            // Unity applies LoadScene on the next frame, so one step runs before settling.
            Step();
            Settle();
        }

        public void Step() => Engine.Step(FrameTime);
        /// <summary>
        /// The 1e-4 tolerance absorbs float drift: Wait(0.1f) runs 3 steps and Wait(1) runs 30. A
        /// zero or negative wait runs none.
        /// </summary>
        public void Wait(float seconds) { for (float t = 0; t < seconds - 1e-4f && !Engine.QuitRequested; t += FrameTime) Step(); }
        public void Settle() => Wait(SettleSeconds);

        // The active object at the path; a part "name[n]" takes the n-th (from 1) of its parent's active children of that name.
        // A card's copies share its name (in the deck, the hand, the discard pile): the path names the one in the hand, as the
        // pointer does.
        public static GameObject Find(string path) {
            var parts = path.Split('/');
            // i < 1 means there is no indexed part, or only the first part is indexed; then the
            // whole path goes to GameObject.Find.
            int i = Array.FindIndex(parts, p => p.EndsWith("]"));
            var go = GameObject.Find(i < 1 ? path : string.Join("/", parts.Take(i)));
            for (; i > 0 && i < parts.Length && go != null; i++) {
                var m = Regex.Match(parts[i], @"^(.*)\[(\d+)\]$");
                string name = m.Success ? m.Groups[1].Value : parts[i];
                // For example, "Canvas/Hand/Card[2]/Label" finds Canvas/Hand, then its second
                // active child named Card, then that child's first active Label.
                go = go.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name && g.activeInHierarchy)
                    .Skip(m.Success ? int.Parse(m.Groups[2].Value) - 1 : 0).FirstOrDefault();
            }
            var card = go == null ? null : go.GetComponent<Card>();
            var hand = card == null ? null : UnityEngine.Object.FindObjectOfType<CardManager>()?.cardsInHand;
            // Returned as found when it is not a card, there is no CardManager, or the card is
            // already in the hand.
            if (hand == null || hand.Contains(card)) return go;
            // Otherwise the hand card with the same name and parent is used, falling back to the
            // found object.
            return hand.FirstOrDefault(c => c.name == card.name && c.transform.parent == card.transform.parent)?.gameObject ?? go;
        }

        // One input line; returns false once the host should stop. Unreadable lines are reported and skipped.
        public bool Execute(string line) {
            line = line?.Trim();
            // Blank lines and "#" lines do nothing and are not echoed.
            if (string.IsNullOrEmpty(line) || line.StartsWith("#")) return true;
            int sp = line.IndexOf(' ');
            // Only the command is lowercased; the argument keeps its case.
            string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            // Echoed first, so the output of the command follows its line.
            output.WriteLine("> " + line);
            switch (cmd) {
                case "quit":
                    Engine.Quit();
                    return false;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var secs) || secs < 0) { Report(line, "wait needs a number of seconds"); return true; }
                    Wait(secs);
                    PrintStatus();
                    // wait returns here without the extra Settle below.
                    return !Engine.QuitRequested;
                case "action": case "console":
                    if (arg.Length == 0) { Report(line, cmd + " needs a name"); return true; }
                    // as in Unity, an exception in a handler is logged and the game goes on
                    try { if (cmd == "action") InputSystem.Trigger(arg); else SmartConsole.CommandRegistry.Execute(arg); } catch (Exception e) { Debug.LogException(e); }
                    break;
                case "hold": {
                    // NAME SECONDS: the action held down that long, then released (e.g. a ControllerButton's hold)
                    int at = arg.LastIndexOf(' ');
                    if (at < 0 || !float.TryParse(arg.Substring(at + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var held) || held < 0) { Report(line, "hold needs an action's name and a number of seconds"); return true; }
                    try { InputSystem.Press(arg.Substring(0, at)); } catch (Exception e) { Debug.LogException(e); }
                    Wait(held);
                    PrintStatus();  // what shows while it is held
                    try { InputSystem.Release(); } catch (Exception e) { Debug.LogException(e); }
                    break;
                }
                case "click": case "enter": case "exit": case "down": case "up": {
                    var go = Find(arg);
                    if (go == null) { Report(line, "no active object at '" + arg + "'"); return true; }
                    InputSystem.RaiseEvent(Mouse.current);
                    EventSystem.Deliver(go, cmd);
                    break;
                }
                case "drag": {
                    // the object at FROM dragged onto the one at TO (begin drag, drag, drop there, end drag)
                    var ends = Enumerable.Range(0, arg.Length).Where(i => arg[i] == ' ').Select(i => (from: Find(arg.Substring(0, i)), to: Find(arg.Substring(i + 1))))
                        .FirstOrDefault(p => p.from != null && p.to != null);
                    // When no split resolves both ends, the default pair has null ends.
                    if (ends.from == null) { Report(line, "drag needs the paths of two active objects"); return true; }
                    // The order matters: begin drag, drag, drop, end drag, as the pointer sends
                    // them.
                    foreach (var (go, kind) in new[] { (ends.from, "begindrag"), (ends.to, "drag"), (ends.to, "drop"), (ends.from, "enddrag") }) EventSystem.Deliver(go, kind);
                    break;
                }
                default:
                    Report(line, "unknown command '" + cmd + "'");
                    return true;
            }
            // Lets the consequences of the input run before the status is read.
            Settle();
            PrintStatus();
            return !Engine.QuitRequested;
        }

        string lastStatus;
        // What the scene shows that the game does not log, when it changed since the last command.
        void PrintStatus() {
            string status;
            // A failing Status is printed, not thrown. An unchanged status is not printed again.
            try { status = Scenes.Status(); } catch (Exception e) { status = "status unreadable: " + e.Message; }
            if (status != null && status != lastStatus) output.WriteLine("host: " + status);
            lastStatus = status;
        }

        void Report(string line, string why) => output.WriteLine($"host: skipped '{line}': {why}");

        public void Run(TextReader input) {
            Start();
            string line;
            // Runs until end of input, a quit, or Execute returning false.
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
                if (!Execute(line)) break;
        }
    }
}
