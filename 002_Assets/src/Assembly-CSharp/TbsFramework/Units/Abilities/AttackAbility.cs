/*
 * Carries out an attack as a coroutine. Act checks that the unit can act and that the target is in
 * range, then turns the unit toward the target with a DOTween rotation. It waits until the fired
 * flag is set, passes the computed damage to the target's DefendHandler, and spends one action
 * point. Damage is AttackDamage plus a difficulty bonus for player 1's units, minus every
 * registered defence modifier, and is never below zero. AttackAIAction switches between abilities
 * through activateAbility and deactivateAbility, and subclasses can change when fired is set
 * through fireAttack or delayFired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    /// <summary>
    /// An enemy's attack: turns the unit to its target, fires, and lets the subclass deal the damage in Act.
    /// </summary>
    public class AttackAbility : Ability
    {
        public int AttackDamage = 1;
        public int AttackRange = 1;
        public Unit UnitToAttack;
        public GameObject target;
        public Aggro aggro;
        public bool boardAOE;
        public bool forceShowDamage;
        public bool showAbilityText;
        public float turnSpeed = 0.3f;

        protected Unit unit;
        protected CellGrid cellGridManager;
        protected PopupTextManager popupTextManager;
        protected bool fired;
        protected bool attackAnimationEnded;
        protected bool abilityActive;

        protected virtual void Start()
        {
            // unit stays null until Start has run, while UnitReference looks the Unit up whenever
            // it is read.
            unit = GetComponent<Unit>();
            aggro = GetComponent<Aggro>();
            if (ReferenceManager.instance != null)
            {
                cellGridManager = ReferenceManager.instance.cellGrid;
                popupTextManager = ReferenceManager.instance.popupTextManager;
            }
        }

        protected virtual void OnDestroy()
        {
        }

        public override bool CanPerform(CellGrid cellGrid)
        {
            if (UnitReference == null)
            {
                return false;
            }
            return UnitReference.ActionPoints > 0 && !UnitReference.getIsDisabled() && UnitReference.currentArmor > 0;
        }

        public virtual bool canAttack(Unit other, Cell sourceCell)
        {
            // Tests range against the cell the target currently stands on.
            if (other == null || other.Cell == null || sourceCell == null || UnitReference == null)
            {
                return false;
            }
            return reaches(other, other.Cell, sourceCell);
        }

        /// <summary>
        /// Takes the target's cell separately, so range can be tested for a cell other than the
        /// target's current one.
        /// </summary>
        public virtual bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return reaches(other, otherCell, sourceCell);
        }

        // (not through the overridable canAttack: the enemies' abilities override each form to call the other)
        private bool reaches(Unit other, Cell otherCell, Cell sourceCell)
        {
            if (other == null || otherCell == null || sourceCell == null || UnitReference == null)
            {
                return false;
            }
            // Stealthed and armorless targets, and targets disabled for this combat, can't be hit.
            if (other.stealthMode || other.currentArmor <= 0 || other.disabledThisCombat)
            {
                return false;
            }
            // For example, AttackRange 1, rangeBonus 1 and the target's targetedRangeBonus 0 reach
            // up to distance 2. The target must also belong to another player, and the attacker
            // must not have cantAttack set.
            return sourceCell.GetDistance(otherCell) <= AttackRange + UnitReference.rangeBonus + other.targetedRangeBonus
                && other.PlayerNumber != UnitReference.PlayerNumber
                && !UnitReference.cantAttack;
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && canAttack(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;
                fired = false;
                lookAtTargetAnimation(target);
                // Polls every 0.1 s until fired is set, and stops early if the attacker is
                // destroyed or runs out of armor. When the rotation is skipped, the callback has
                // already set fired and there is no wait.
                while (!fired && unit != null && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                fired = false;
                // The target may be destroyed during the wait; the action point is spent either
                // way.
                if (UnitToAttack != null)
                {
                    // Damage is computed at the moment of the hit, so modifiers that changed
                    // during the turn still apply.
                    UnitToAttack.DefendHandler(unit, getAttackDamage(UnitToAttack), AttackType.OTHER, false);
                }
                UnitReference.ActionPoints--;
            }
            yield return null;
        }

        /// <summary>
        /// Turns the unit towards the target; then calls onComplete, or fires the attack when none is given.
        /// </summary>
        public void lookAtTargetAnimation(GameObject lookTarget, Action onComplete = null)
        {
            // Without a callback the rotation ends in fireAttack, which is what Act waits for.
            Action done = onComplete ?? fireAttack;
            // With nothing to rotate, the callback runs immediately instead of after the tween.
            if (lookTarget == null || unit == null || unit.unitOrientation == null)
            {
                done();
                return;
            }
            Vector3 direction = lookTarget.transform.position - unit.unitOrientation.transform.position;
            // Atan2 measures the angle from the x axis, so the rotation about z points the
            // orientation's local x axis at the target. For example, direction (0, 1) gives 90
            // degrees and (-1, 0) gives 180.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // turnSpeed is the tween's duration in seconds, so a larger value turns more slowly.
            unit.unitOrientation.transform.DORotate(new Vector3(0, 0, angle), turnSpeed).OnComplete(() => done());
        }

        protected virtual void fireAttack()
        {
            fired = true;
        }

        public virtual void fire()
        {
            fireAttack();
        }

        public virtual void attackAnimEndedEvent()
        {
            attackAnimationEnded = true;
        }

        /// <summary>
        /// Sets fired half a second after a subclass starts this coroutine, instead of immediately.
        /// </summary>
        protected IEnumerator delayFired()
        {
            yield return new WaitForSeconds(0.5f);
            fired = true;
        }

        public virtual IEnumerator TriggerNonChannelingBehaviour()
        {
            yield return null;
        }

        public virtual bool canSwitchAbility()
        {
            return true;
        }

        public virtual void activateAbility()
        {
            abilityActive = true;
        }

        public virtual void deactivateAbility()
        {
            abilityActive = false;
        }

        public virtual int getAttackDamage(Unit targetUnit)
        {
            // For example, AttackDamage 4 with total modifiers of -6 gives max(-2, 0) = 0.
            return Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, targetUnit), 0);
        }

        /// <summary>
        /// The difficulty's enemy damage bonus, less what the defence modifiers take off.
        /// </summary>
        public int getDamageModifiers(int damage, Unit targetUnit)
        {
            int modifier = 0;
            if (ReferenceManager.instance == null)
            {
                return modifier;
            }
            var actor = unit != null ? unit : UnitReference;
            // Only units of player 1 get the difficulty bonus. For example, damage 4 with a factor
            // of 0.5 adds RoundToInt(2) = 2; Unity rounds halves to even, so 2.5 becomes 2.
            if (actor != null && actor.PlayerNumber == 1 && ReferenceManager.instance.difficultyModManager != null)
            {
                modifier += Mathf.RoundToInt(damage * ReferenceManager.instance.difficultyModManager.GetModifiedEnemyDamage());
            }
            if (targetUnit != null)
            {
                // ToArray loops over a copy of the modifier list. Each modifier sees the damage as
                // adjusted so far. For example, with damage 4, a bonus of 2 and two modifiers that
                // each return 1, the first sees 6, the second sees 5, and the total modifier ends
                // at 0.
                foreach (var defense in ReferenceManager.instance.DefenseModifierInterfaces.ToArray())
                {
                    modifier -= defense.defenseModifier(damage + modifier, actor, targetUnit, AttackType.OTHER);
                }
            }
            return modifier;
        }

        public virtual string getAttackDamageText(Unit targetUnit)
        {
            return getAttackDamage(targetUnit).ToString();
        }

        public virtual string getAbilityText(Unit targetUnit)
        {
            return "";
        }
    }
}
