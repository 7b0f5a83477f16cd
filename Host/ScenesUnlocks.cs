// The builder steps of what goes on between runs and over a run: the characters' unlocks in battle, the enemies shown on
// the run's unlocks screen, the sound engine's object, and the unlocks screen's status line.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        // The characters' unlocks that watch a battle (a ship lost that leaves one, credits, a boss won, the last boss), and
        // the conversations they start.
        static void BattleUnlocks(SceneBuilder b) {
            b.Add<SiloUnlock>("Unlocks/SiloUnlock");
            b.Add<BoundUnlock>("Unlocks/BoundUnlock");
            b.Add<EchoUnlock>("Unlocks/EchoUnlock");
            b.Add<SeveredUnlock>("Unlocks/SeveredUnlock");
        }

        // The enemies killed in the run, flying to the level's bar: their prefabs by name, and the pool of their sprites.
        static void RunUnlocksEnemies(SceneBuilder b, UnlockScreenEnemieseffectManager effects) {
            b.Add<EnemySpawnerConsole>("Managers/EnemySpawnerConsole");
            var anchor = b.Go("Canvas/LevelBarAnchor");
            effects.projectiles = Enumerable.Range(0, 30).Select(i => {
                var enemy = b.Add<UnlockScreenKilledEnemy>("KilledEnemies/Enemy" + i);
                b.Go("KilledEnemies/Enemy" + i, typeof(SpriteRenderer));
                b.Inactive("KilledEnemies/Enemy" + i);
                enemy.m = effects;
                enemy.progressAnchor = anchor;
                return enemy;
            }).ToList();
        }

        // The sound engine's object kept across scenes, with the lengths of the soundbanks' events.
        static void Wwise(SceneBuilder b) {
            b.Add<AkInitializer>("WwiseGlobal");
            foreach (var e in (host.Data.Section("soundbank") as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                AkSoundEngine.EventLengths[e.Name] = (float)e.Value;
        }

        // The run's unlocks: the run's score, the account's level shown and the items that the levels gained unlocked.
        static string RunUnlocksStatus() {
            var um = UnityEngine.Object.FindObjectOfType<UnlocksScreenManager>();
            if (um == null || um.rm == null || um.levelText == null) return null;
            var unlocked = um.rm.levelUnlocks.Where(l => l.UnLockedItems != null).SelectMany(l => l.UnLockedItems).Select(i => i.UnlockPrefab.name + " (" + i.UnlockType + ")");
            return $"run unlocks: score {um.rm.insightGainedThisRun}, level {um.levelText.text}, unlocked [{string.Join(", ", unlocked)}]";
        }
    }
}
