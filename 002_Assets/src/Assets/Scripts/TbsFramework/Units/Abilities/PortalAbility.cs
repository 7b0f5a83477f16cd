/*
 * Runs a portal unit that counts down player turns and fires one volley at a chosen target. Start
 * subscribes to the unit's destruction and to the cell grid manager's player-turn event, then
 * shows a countdown of 2. Each player turn lowers the shown count until it reaches 0. Act faces
 * the target, waits for the fired flag, plays the attack trigger and animation, then waits until
 * the last spawned projectile is gone. OnDestroy removes both subscriptions, and the unit's
 * destruction plays the Die trigger after a 0.2 s delay.
 */
using System.Collections;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class PortalAbility : AttackAbility
    {
        public GameObject projectilePrefab;

        public EnrageBase enrage;

        /// <summary>
        /// Holds the most recently spawned projectile, which Act waits on; Unity treats a destroyed
        /// object as null, which ends that wait.
        /// </summary>
        public Canon projectile;

        public int numberOfTurns = 0;
        public int totalNumOfTurnsAlive = 2;

        protected override void Start()
        {
            base.Start();
            enrage = gameObject.GetComponent<EnrageBase>();
            unit.UnitDestroyed += UnitOnUnitDestroyed;

            cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;

            string text = LocalHelper.GetValueForKeyInUI("countdown");
            // The first count and unit.numberOfTurns are the literal 2 and do not follow
            // totalNumOfTurnsAlive.
            popupTextManager.spawnText(text + (2 - numberOfTurns), unit.transform);
            unit.numberOfTurns = 2;
            unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
        }


        void CellGridManagerOnPlayerTurnStarted(object sender, System.EventArgs e)
        {
            numberOfTurns++;

            // With the default of 2: the first player turn shows 1, the second shows 0, and later
            // turns change nothing here.
            if (numberOfTurns <= totalNumOfTurnsAlive)
            {
                string text = LocalHelper.GetValueForKeyInUI("countdown");
                int numOfTurns = totalNumOfTurnsAlive - numberOfTurns;
                popupTextManager.spawnText(text + numOfTurns, unit.transform);
                unit.numberOfTurns = numOfTurns;
                unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (unit != null)
            {
                unit.UnitDestroyed -= UnitOnUnitDestroyed;
            }

            // Removing the handler stops the cell grid manager from calling into this destroyed
            // component on later turns.
            cellGridManager.PlayerTurnStarted -= CellGridManagerOnPlayerTurnStarted;
        }

        void UnitOnUnitDestroyed(object sender, AttackEventArgs e)
        {
            StartCoroutine(delayDeathAnim());
        }

        IEnumerator delayDeathAnim()
        {
            yield return new WaitForSeconds(0.2f);
            unit.unitSprite.GetComponent<Animator>().ResetTrigger("Die");
            unit.unitSprite.GetComponent<Animator>().SetTrigger("Die");
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))

            {
                target = UnitToAttack.gameObject;
                lookAtTargetAnimation(UnitToAttack.gameObject);

                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                unit.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("Attack");

                fired = false;
                while (!attackAnimationEnded)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                attackAnimationEnded = false;

                while (projectile != null)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield return null;
        }

        protected override void fireAttack()
        {
            StartCoroutine("delayFired");
        }


        public override void fire()
        {
            var i = 0;
            foreach (GameObject muzzle in ((BaseUnit) unit).muzzles)
            {
                // Each muzzle overwrites projectile, so Act waits only for the last muzzle's
                // shell.
                projectile = Instantiate(projectilePrefab, muzzle.transform.position, muzzle.transform.rotation)
                    .GetComponent<Canon>();
                projectile.target = target.gameObject.transform.position;
                projectile.unit = unit;
                projectile.canRicochet = false;
                projectile.name = unit.name;
                projectile.targetUnit = target.GetComponent<Unit>();
                // Damage is tied to the first projectile alone, so the target takes one hit per
                // volley.
                if (i == 0)
                {
                    projectile.ProjectileHitTarget += applyDamage;
                }

                i++;
            }

            // Setting ActionPoints to 0 spends the unit's remaining actions for this turn.
            unit.ActionPoints = 0;
        }

        public void applyDamage(object sender, System.EventArgs e)
        {
            target.GetComponent<Unit>()
                .DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), TbsFramework.Units.AttackType.OTHER, false);
            SoundEffectManager.instance.chargeImpact();
        }

        IEnumerator popupTextDelay(int stacksAdd)
        {
            yield return new WaitForSeconds(0.2f);
            string text = LocalHelper.GetValueForKeyInKeyword("PlasmaBuildup");
            popupTextManager.spawnText("+" + stacksAdd + " " + text, target.transform);
        }
    }
}
