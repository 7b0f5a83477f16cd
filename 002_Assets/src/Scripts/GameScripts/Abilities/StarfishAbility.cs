/*
 * Adds a flat bonus to this attack while the unit's EnrageBase reports it is enraged, and resolves
 * each attack as one hit. Start looks up the EnrageBase on the same object and subscribes to its
 * events. Act polls every 0.1 seconds until `fired` is set or the unit's armor is gone. It then
 * plays the attack trigger, clears `fired` and applies damage once. fireAttack plays the
 * projectile animation and starts the `delayFired` coroutine.
 */
using System.Linq;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

public class StarfishAbility : AttackAbility
{
    public static int DAMAGE_INCREASE_ENRAGE = 2;
    public EnrageBase enrage;

    protected override void Start()
    {
        base.Start();
        enrage = gameObject.GetComponent<EnrageBase>();
        enrage.onEnrageActivated += onEnrageActivated;
        enrage.onEnrageDisabled += onEnrageDisabled;
    }

    public void onEnrageActivated(object sender, System.EventArgs args)
    {
    }

    public void onEnrageDisabled(object sender, System.EventArgs args)
    {
    }

    public override int getAttackDamage(Unit target)
    {
        int bonusDamage = 0;
        if (enrage.enraged)
        {
            bonusDamage += DAMAGE_INCREASE_ENRAGE;
        }

        // The total is clamped so a hit never heals. For example, base 3 with modifiers -6 and the
        // enrage bonus of 2 gives max(-1, 0) = 0.
        return Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target) + bonusDamage, 0);
    }
    
    public override System.Collections.IEnumerator Act(CellGrid cellGrid)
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
                // Clearing the flag makes the next Act wait for a fresh fire signal.
                fired = false;
                UnitToAttack.DefendHandler(unit, getAttackDamage(UnitToAttack), AttackType.OTHER, false);
                SoundEffectManager.instance.genericDamage();
                attackAnimationEnded = false;
                yield return new WaitForSeconds(0.5f);
            }
        }
        yield return null;
    }

    public override void fire()
    {
    }

    protected override void fireAttack()
    {
        gameObject.GetComponent<EnemyAttackAnimation>().fireAnimation(target, ((BaseUnit)unit).muzzles);
        StartCoroutine("delayFired");
    }

    // Called via animation event to switch animation back to idle after attacking animation has ended
    public override void attackAnimEndedEvent()
    {
        attackAnimationEnded = true;
    }
}
