/*
 * Resolves an attack as up to three separate hits, each applied from fire(), with the per-turn
 * count reset when the player's turn ends. Act waits for `fired`, starts the attack animation and
 * records the target. It then yields every frame until three hits land, this unit is gone or out
 * of armor, or the target has no armor left. Each fire() call applies one hit and retriggers the
 * animation, except after the last hit. `counter` is shared between fire() and Act.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

public class WormAbility : AttackAbility
{
    public GameObject laserPrefab;
    public EnrageBase enrage;
    public bool waitForAnimation;
    private int numberOfHits = 3;
    private Unit targetUnit;
    /// <summary>
    /// Hits landed since the last PlayerTurnEnded. It caps fire() at numberOfHits.
    /// </summary>
    private int counter;

    protected override void Start()
    {
        base.Start();
        enrage = gameObject.GetComponent<EnrageBase>();
        // Subscribing on the shared grid resets the hit count once per player turn.
        ReferenceManager.instance.cellGrid.PlayerTurnEnded += PlayerTurnEnded;
    }

    public override IEnumerator Act(CellGrid cellGrid)
    {
        if (CanPerform(cellGrid))
        {
            if (UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                target = UnitToAttack.gameObject;
                lookAtTargetAnimation(UnitToAttack.gameObject, null);
                // Wait for fire event to start normal animation
                while (!fired && unit.currentArmor > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
                targetUnit = UnitToAttack.GetComponent<Unit>();
                fired = false;

                // Waits frame by frame while fire() delivers the hits.
                while (counter < numberOfHits && unit != null && unit.currentArmor != 0 && targetUnit.currentArmor > 0)
                {
                    yield return null;
                }

                attackAnimationEnded = false;
            }
        }
        yield return null;
    }

    protected override void fireAttack()
    {
        StartCoroutine("delayFired");
    }

    public void PlayerTurnEnded(object sender, EventArgs e)
    {
        counter = 0;
    }

    public override string getAttackDamageText(Unit target)
    {
        int damage = Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target), 0);
        if(damage == 0)
        {
            return "";
        } else
        {
            // Shows the per-hit damage and the hit count. For example, base 4 with a modifier of
            // -1 gives "3x3" with styling and the damage icon.
            return "<style=damage>" + damage.ToString() + "</style>" + "x" + "<style=times>" + numberOfHits.ToString() + "</style>" + "<sprite name=\"damageIcon\">";
        }
    }

    public override void fire()
    {
        if (unit.currentArmor <= 0 || targetUnit == null || targetUnit.currentArmor <= 0)
        {
            return;
        }
        // Once the count reaches numberOfHits, further fire calls do nothing until the turn-end
        // reset.
        if (counter > numberOfHits)
        {
            return;
        }
        if(counter == numberOfHits)
        {
            return;
        }
        counter++;
        int damage = getAttackDamage(targetUnit);
        targetUnit.DefendHandler(unit, damage, AttackType.OTHER, false);
        // After the final hit the attack trigger is not set again, so the animation does not loop.
        if (counter == numberOfHits)
        {
            return;
        }
        unit.unitSprite.GetComponent<Animator>().ResetTrigger("attack");
        unit.unitSprite.GetComponent<Animator>().SetTrigger("attack");
    }
}
