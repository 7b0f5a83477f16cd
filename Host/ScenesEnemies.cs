// The battle's parts for its enemies: an encounter manager per act with its arenas, the boss battle mods' reward panel, the
// key bearers, and the corpses shown in the status line.
using System;
using System.Collections.Generic;
using System.Linq;
using RNGNeeds;
using TbsFramework.Cells;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        // Each act's encounter manager (the act's battles draw their encounters from its lists, the data file's), with
        // its arenas: the asteroid field, the act 4 boss's own arena and the others that a battle may pick (the civilian
        // ship comes in on the middle columns).
        static void BattleEnemies(SceneBuilder b, ActManager act, EncounterManager act1, GameManager gm, List<Cell> cells) {
            var arenaTypes = PrefabData.GameTypes.Where(t => t.IsSubclassOf(typeof(ArenaBase))).OrderBy(t => t.Name).ToList();
            for (int n = 1; n <= 4; n++) {
                var em = n == 1 ? act1 : b.Add<EncounterManager>("Act/Act" + n);
                if (n > 1) {
                    b.Inactive("Act/Act" + n);
                    typeof(ActManager).GetField("act" + n).SetValue(act, b.Go("Act/Act" + n));
                    em.intialSpawnCells = act1.intialSpawnCells;
                    em.gameManager = gm;
                }
                em.arenasProb = new ProbabilityList<ArenaBase>();
                foreach (var t in arenaTypes) {
                    var arena = (ArenaBase)b.Add($"Act/Act{n}/{t.Name}", t.Name);
                    b.Inactive($"Act/Act{n}/{t.Name}");
                    if (arena is AsteroidsArena) em.asteroidField = arena;
                    else if (arena is Act4Arena) em.customArena = arena;
                    else em.arenasProb.AddItem(arena);
                    if (arena is CivilianShipArena civilian) civilian.possibleSpwanCells = cells.Where(c => c.OffsetCoord.x > 1 && c.OffsetCoord.x < GridColumns - 2).ToList();
                }
                em.useCustomArenaForBoss = n == 4;
            }
            BossWinUI(b, gm);
            KeyBearers(b);
        }

        // The key bearer that comes at the first turn of a battle once a run has beaten act 3, while fewer keys are held
        // than 3 and than the act's number; the key won flies to the run's HUD (HudController, built by the Hud step).
        static void KeyBearers(SceneBuilder b) {
            b.Add<SpawnKeyBearers>("Act/SpawnKeyBearers").keyBearer = host.Data.ClassPrefab(typeof(TbsFramework.Units.Abilities.KeyEnemyAbility));
        }

        // The boss's reward: three boss battle mods to choose one from.
        static void BossWinUI(SceneBuilder b, GameManager gm) {
            var screen = b.Add<BossBattleModsScreen>("Canvas/BossWinUI");
            gm.bossWinUI = b.Inactive("Canvas/BossWinUI");
            screen.gm = gm;
            screen.anim = b.Go("Canvas/BossWinUI", typeof(Animator)).GetComponent<Animator>();
            screen.grid = b.Go("Canvas/BossWinUI/Grid");
        }

        // The corpses on the board, with the turns they have left before they expire (for the host's status line).
        static string Corpses(TbsFramework.Grid.CellGrid grid) {
            var corpses = grid.Corpses.Where(c => c != null && c.Cell != null).Select(c => $"{c.name.Replace("(Clone)", "")} at {c.Cell.name} ({c.GetComponent<Corpse>().stacks} turns)").ToList();
            return corpses.Count > 0 ? "; corpses: " + string.Join(", ", corpses) : "";
        }
    }

    // The events of an animator's clips that the code waits for: once a clip's trigger is set, after its length its
    // events send their messages to the animator's object (e.g. FireAttackAfterAnimation's) and to its unit's; the
    // trigger is used up, so that setting it again plays the clip again. A clip without a trigger is the animator's default
    // state, played each time the object is enabled.
    public class AnimationEvents : MonoBehaviour {
        [Serializable]
        public class Clip {
            public string trigger;
            public float after = 0.5f;
            public string[] send = new string[0];
            public string[] sendUnit = new string[0];
            [NonSerialized] public float played = -1f;
        }
        public List<Clip> clips = new List<Clip>();

        void OnEnable() {
            foreach (var clip in clips) if (string.IsNullOrEmpty(clip.trigger)) clip.played = 0f;
        }

        void Update() {
            var animator = GetComponent<Animator>();
            if (animator == null) return;
            foreach (var clip in clips) {
                if (clip.played < 0f) {
                    if (string.IsNullOrEmpty(clip.trigger) || !animator.GetBool(clip.trigger)) continue;
                    animator.ResetTrigger(clip.trigger);
                    clip.played = 0f;
                    continue;
                }
                clip.played += Time.deltaTime;
                if (clip.played < clip.after) continue;
                clip.played = -1f;
                foreach (var m in clip.send) SendMessage(m, SendMessageOptions.DontRequireReceiver);
                var unit = GetComponentInParent<TbsFramework.Units.Unit>();
                if (unit != null) foreach (var m in clip.sendUnit) unit.SendMessage(m, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
