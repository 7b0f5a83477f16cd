/*
 * Cannon attack card that only hurts targets with no shield. Playing it turns the acting unit
 * toward the target. When the unit's UnitTurningComplete event fires, fireAction adds heat and
 * launches one Canon projectile per muzzle. A Canon sender reaching applyDamage hands this card to
 * the target's DefendHandler with zero base damage. The card's postShieldDamage hook then reports
 * 0 against any nonzero shield and getAttackDamage() otherwise.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class ArmorPierce : Card
{
    public  GameObject canonPrefab;

    /// <summary>
    /// Preview follows the same rule as postShieldDamage: shield 3 gives 0, and shield 0 gives the
    /// full getAttackDamage().
    /// </summary>
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        if (targetUnit.currentShield != 0) return 0;
        return getAttackDamage() ;
    }
    
    public override int postShieldDamage(Unit unit, int shieldDamage, int originalDamage, int remainingDamage)
    {
        if (unit.currentShield != 0)
        {
            // Cancel the extra armor portion by returning 0
            return 0;
        }
        return getAttackDamage();
    }

    /// <summary>
    /// Whatever damage is left after armor is passed through unchanged.
    /// </summary>
    public override int postArmorDamage(Unit unit, int armorDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }
    
    
    /// <summary>
    /// Requires a targeting object, a targeted unit, and that unit's shield to be exactly 0.
    /// </summary>
    public override bool ConditionMet()
    {
        if (targeting == null) return false;
        if (targeting.targetedUnit == null) return false;
        BaseUnit target = targeting.targetedUnit;
        return target != null && target.currentShield == 0;
    }
    public void fireAction(object sender, EventArgs e)
    {
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Unsubscribing here stops this handler from firing another volley the next time the actor
        // finishes turning.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        int i = 0;
        foreach(GameObject muzzle in targeting.actorUnit.muzzles)
        {
            // Only the first muzzle's shot is flagged true; with three muzzles fireCanon runs
            // three times, once with true and twice with false.
            if (i==0){
                fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit);
            }
            else{
                fireCanon(targeting.actorUnit, canonPrefab,false, targeting.targetedUnit);
            }
            
            i++;
        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        Canon realCanon = (Canon)sender;
        // The damage argument is 0 and the card itself is passed, so this card's overrides set the
        // result rather than the number given here.
        realCanon.targetUnit.DefendHandler(this.targeting.actorUnit, 0, this, AttackType.CANON);
        this.attackType = AttackType.CANON;
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        // When upgraded, the card stays in hand after being played.
        cardRemainsInHand = true;
    }

    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // The handler is attached before the turn animation starts, so it is already in place when
        // the turn completes.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
        base.cardAction();
    }
    
    

    public override CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }
    
}
