using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
    // What the tests of the game share: a fresh engine, a data folder of their own (a player who has finished the tutorial:
    // the Save System's saved variables, as the README's start), the host (not started yet) and its output.
    public abstract class GameTests : IDisposable {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "hexdeck-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter output = new StringWriter();
        protected GameHost host;

        protected GameTests() {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            Directory.CreateDirectory(Path.Combine(dir, "save"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "tutorial-finished", "save", "save_1.dat"), Path.Combine(dir, "save", "save_1.dat"));
            Environment.SetEnvironmentVariable("HOST_SEED", null);
            host = new GameHost(output);
        }

        public virtual void Dispose() {
            Engine.Reset();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        protected static string Scene => SceneManager.GetActiveScene().name;
        protected static ReferenceManager Refs => ReferenceManager.instance;

        protected void Play(params string[] lines) { foreach (var l in lines) Assert.True(host.Execute(l), l); }
    }
}
