/*
 * An attack ability for a unit that strikes and then duplicates itself. Act waits for fired or
 * death, plays the attack animation and, once attackAnimationEnded is set, triggers the clone
 * animation if a free neighbour exists. CloneSelf places a copy of this object on a random free
 * neighbour at half strength and registers it with the grid. fire deals the damage directly and
 * spends all action points.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class CloneAttack : AttackAbility
    {
        private GameManager gm;
        
        protected override void Start()
        {
            base.Start();
            gm = ReferenceManager.instance.gameManager;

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
                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                
                SoundEffectManager.instance.cloneyAttack();
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
                
                fired = false;
                while (!attackAnimationEnded)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                attackAnimationEnded = false;
                yield return new WaitForSeconds(.5f);
                
                // Same free-neighbour test as CloneSelf, so the clone animation plays only when a
                // copy has somewhere to go.
                if (unit.Cell.GetNeighbours(cellGridManager.Cells).Where(x => x.IsTaken == false).ToList().Count != 0)
                {
                    SoundEffectManager.instance.cloneyDuplicate();
                    unit.unitSprite.GetComponent<Animator>().ResetTrigger("clone");
                    unit.unitSprite.GetComponent<Animator>().SetTrigger("clone");
                    yield return new WaitForSeconds(.5f);
                }
            }

            yield return null;
        }

        public void CloneSelf()
        {
            // A dead unit makes no copy, and no copy is made without a free neighbour.
            if (unit.currentArmor <= 0)
            {
                return;
            }
            Cell cell = unit.Cell;
            var meeple = this.gameObject;
            var neighbours = cell.GetNeighbours(cellGridManager.Cells);
            neighbours = neighbours.Where(x => x.IsTaken == false).ToList();
            if (neighbours.Count == 0)
            {
                return;
            }
            Cell neighbourToTakeOver = neighbours[RandomManager.instance.battleRandom.Next(0, neighbours.Count)];
            GameObject gameObject = Object.Instantiate(meeple, neighbourToTakeOver.transform.position, Quaternion.identity);
            Unit newMeepleUnit = gameObject.GetComponent<Unit>();
            // Clears the copy's cell field, keeping the old value only as leftCell for its next
            // Cell assignment.
            newMeepleUnit.resetCellVal();
            // Takes half the current shield and armour, rounded down, with armour at least 1:
            // shield 5 and armour 7 give 2 and 3, and armour 1 gives 1.
            newMeepleUnit.maxShield = unit.currentShield / 2;
            newMeepleUnit.currentShield = newMeepleUnit.maxShield;
            newMeepleUnit.maxArmor = Mathf.Max(unit.currentArmor / 2, 1);
            newMeepleUnit.currentArmor = newMeepleUnit.maxArmor;
            newMeepleUnit.ActionPoints = unit.TotalActionPoints;
            newMeepleUnit.MovementPoints = unit.TotalMovementPoints;
            // The copy's sprite starts at the original's anchor and slides to the original
            // sprite's local position over 1 s.
            Transform ownHolder = newMeepleUnit.unitOrientation.transform.Find("Sprite");
            ownHolder.position = unit.unitOrientation.transform.Find("anchor").position;
            ownHolder.DOLocalMove(unit.unitOrientation.transform.Find("Sprite").localPosition, 1f);
            gameObject.GetComponent<BaseUnit>().resetStatusContainer();
            gameObject.transform.parent = gm.cellGridManager.unitRoot.transform;
            gm.cellGridManager.AddUnit(gameObject.GetComponent<Transform>(), neighbourToTakeOver, null);
        }

        protected override void fireAttack()
        {
            StartCoroutine("delayFired");
        }

        public override void fire()
        {
            // Damage is applied at once here; applyDamage is a separate handler that also plays a
            // sound.
            Unit targetUnit = target.GetComponent<Unit>();
            int damage = getAttackDamage(targetUnit);
            targetUnit.DefendHandler(unit, damage, AttackType.OTHER);
            unit.ActionPoints = 0;
        }

        public void applyDamage(object sender, System.EventArgs e)
        {
            target.GetComponent<Unit>()
                .DefendHandler(unit, getAttackDamage(target.GetComponent<Unit>()), AttackType.OTHER);
            SoundEffectManager.instance.genericDamage();

        }
    }
}
