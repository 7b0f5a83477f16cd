/*
 * An attack ability that fires one projectile per muzzle at its target and, when the target
 * survives, teleports it to a random free cell. Act waits until fired is set or the unit dies,
 * plays the attack animation and waits for attackAnimationEnded. fire spawns the projectiles and
 * spends all action points. applyDamage, hooked to the first projectile's hit, deals the damage
 * and performs the teleport.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class AnglerFishAttack : AttackAbility
    {
        public GameObject projectilePrefab;
        public GameObject explosionPrefab;
        public GameObject secondaryExplosionPrefab;
        public GameObject portalPrefab;
        protected override void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public override IEnumerator Act(TbsFramework.Grid.CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;
                
                lookAtTargetAnimation(target);
                // Polls every 0.1 s; the loop also ends if the unit's armour reaches 0.
                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
                
                fired = false;
                while (!attackAnimationEnded)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(.2f);
                attackAnimationEnded = false;
            }

            yield return null;
        }

        protected override void fireAttack()
        {
            StartCoroutine("delayFired");
        }

        public override void fire()
        {
            int i = 0;
            foreach (var muzzle in ((BaseUnit)unit).muzzles)
            {
                Canon canonScript = Instantiate(projectilePrefab, muzzle.transform.position, muzzle.transform.rotation)
                    .GetComponent<Canon>();
                canonScript.target = target.gameObject.transform.position;
                canonScript.unit = unit;
                canonScript.name = unit.name;
                canonScript.canRicochet = false;
                canonScript.targetUnit = target.GetComponent<Unit>();
                // Only the first projectile carries the damage handler, so several muzzles still
                // deal the damage once.
                if (i == 0)
                {
                    canonScript.ProjectileHitTarget += applyDamage;
                }
                i++;
            }
            unit.ActionPoints = 0;
        }

        public void applyDamage(object sender, System.EventArgs e)
        {
            target.GetComponent<Unit>()
                .DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER, false);
            SoundEffectManager.instance.chargeImpact();
            // A target left at 0 armour is not teleported.
            if (target.GetComponent<Unit>().currentArmor != 0)
            {

                // Any untaken cell on the grid is a candidate, picked with the shared battle
                // random generator.
                List<Cell> cells = cellGridManager.Cells.Where(c => !c.IsTaken).ToList();
                Unit enemy = target.GetComponent<Unit>();
                Cell cell = cells[RandomManager.instance.battleRandom.Next(0, cells.Count())];
                Vector3 inst = target.transform.position;
                Vector3 tele = cell.transform.position;
                tele = tele.WithZ(-0.01f);
                Instantiate(portalPrefab, inst, Quaternion.identity);
                Instantiate(portalPrefab, tele, Quaternion.identity);
                // The sequence fades the sprite out over 0.25 s, jumps the unit to the destination
                // with z -0.01, then fades it back in over 0.25 s.
                var q = DOTween.Sequence();

                q.Append(
                    enemy.unitSprite.GetComponent<SpriteRenderer>()
                        .DOFade(0f, 0.25f));

                q.Append(enemy.gameObject.transform.DOMove(tele, 0f));

                q.Append(
                    enemy.unitSprite.GetComponent<SpriteRenderer>()
                        .DOFade(1f, 0.25f));

                Cell prevCell = enemy.Cell;
                Cell newCell = cell;
                // The old cell is freed by hand before the setter runs, and the game manager is
                // told of the teleport with both cells.
                enemy.Cell.IsTaken = false;
                cell.IsTaken = true;
                enemy.Cell = cell;
                ReferenceManager.instance.gameManager.teleported(enemy, prevCell, newCell);
            }
        }

    }
}
