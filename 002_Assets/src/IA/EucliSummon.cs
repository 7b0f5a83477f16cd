/*
 * Summons minions and then teleports. A minion is spawned for each player ship with payload that
 * no OuterShape has preselected, but only when such ships outnumber the OuterShapes. The unit then
 * teleports to a random free cell with portal and fade effects. Act calls fireAttack directly, and
 * fireAttack calls firingComplete itself, so fired is already set when the polling loop starts.
 * Spawns run as separate coroutines that continue after Act returns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using DG.Tweening;

namespace TbsFramework.Units.Abilities {

    public class EucliSummon : EliteAttack {
        public GameObject minion;
        public GameObject portalPrefab;
        protected override void Start() {
            base.Start();
        }
        protected override void fireAttack() {
            logger.Info("Summon minions ", new System.Object[] { });
            EncounterManager encounterManager = ReferenceManager.instance.encounterManager;
            int playerUnits = gm.cellGridManager.GetPlayerShipUnitsWithPayload().Count;
            
            // Keeps only attack abilities that are OuterShapes, so the cast in the following loop
            // holds for every entry.
            List<AttackAbility> aas = cellGridManager.GetAttackAbilities().Where(s => s as OuterShape != null).ToList();
            List<OuterShape> outerShapes = new List<OuterShape>();
            foreach (AttackAbility abs in aas) {
                outerShapes.Add((OuterShape) abs);
            }
            List<Unit> playerUnitsWithPayload = new List<Unit>(gm.cellGridManager.GetPlayerShipUnitsWithPayload());
            // For example, with 3 payload ships and 1 OuterShape preselecting ship A, minions
            // spawn for the other 2 ships. With 2 ships and 2 OuterShapes nothing spawns.
            if(playerUnits > outerShapes.Count) {
                foreach(OuterShape outershape in outerShapes) {
                    // Each OuterShape must carry an AggroPreSelected component.
                    AggroPreSelected aggroPreSelected = outershape.GetComponent<AggroPreSelected>();
                    if(playerUnitsWithPayload.Contains(aggroPreSelected.preselectedTarget)) {
                        playerUnitsWithPayload.Remove(aggroPreSelected.preselectedTarget);
                    }
                }
                foreach(Unit u in playerUnitsWithPayload) {
                    StartCoroutine(encounterManager.currentEncounter.SpawnEnemyAsync(this.minion, false, gm.cellGridManager.Cells, false, u, true));
                    SoundEffectManager.instance.enemyInstantSpawn();
                }
            }

            logger.Info("Teleporting to a random location", new System.Object[] { });
            // At least one untaken cell must exist, because the result is used as a position right
            // away.
            Cell cell = getRandomTeleportCell();
            Instantiate(portalPrefab, this.transform.position, Quaternion.identity);
            Instantiate(portalPrefab, cell.transform.position, Quaternion.identity);
            // The fade out, instant move and fade in take about one second, while the cell
            // occupancy below is updated immediately.
            Sequence seq = DOTween.Sequence();
            seq.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f));
            seq.Append(unit.gameObject.transform.DOMove(cell.transform.position, 0f, false));
            seq.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f));
            // The old cell is freed before the new one is claimed, so only the destination stays
            // marked as taken.
            this.unit.Cell.IsTaken = false;
            this.unit.Cell = cell;
            this.unit.Cell.IsTaken = true;
            
            this.firingComplete();
        }
        /// <summary>
        /// Null targets and units disabled this combat are refused. Distance is not checked.
        /// </summary>
        public override bool canAttack(Unit other, Cell sourceCell) {
            if(other == null) {
                return false;
            }
            if (other.disabledThisCombat) {
                return false;
            }
            return true;
        }
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell) {
            return this.canAttack(other, sourceCell);
        }

        public override IEnumerator Act(CellGrid cellGrid) {
            this.fired = false;
            this.fireAttack();
            while (!fired) {
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
        }
    }
}
