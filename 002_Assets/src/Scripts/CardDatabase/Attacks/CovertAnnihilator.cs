/*
 * A laser attack whose effect depends on stealth at the moment it fires. If stealthed, it deals
 * double attack damage; otherwise it deals normal damage and puts the actor into stealth.
 * cardAction turns the actor toward the target, and fireAction runs on UnitTurningComplete, so
 * damage and the laser come after the turn. applyDamage is empty.
 */
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class CovertAnnihilator : Card
{
    public GameObject laserPrefab;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }
    public void fireAction(object sender, System.EventArgs e)
    {
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        // Stealth is read after the turn finishes, not at play time.
        bool isStealth = targeting.actorUnit.stealthMode;
        addHeatCost();
        if (isStealth)
        {
            // The doubling happens before getAttackDamage: attackDamage 6 becomes
            // getAttackDamage(12). Mathf.Max keeps the result from dropping below zero.
            targeting.targetedUnit.DefendHandler(targeting.actorUnit, Mathf.Max(getAttackDamage(attackDamage*2),0), AttackType.LASER, false);
            fireLaser(targeting.actorUnit, laserPrefab, null, false);
        }
        else
        {
            targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.OTHER, false);
            fireLaser(targeting.actorUnit, laserPrefab, null, false);
            targeting.actorUnit.enterStealth();
        }
    }


    /// <summary>
    /// The preview mirrors the doubling, but it reads stealth from targeting.actorUnit rather than
    /// the actorUnit parameter and applies no zero floor.
    /// </summary>
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        if (targeting.actorUnit.stealthMode)
        {
            return getAttackDamage(attackDamage * 2);
        }
        else
        {
            return getAttackDamage(attackDamage);
        }
    }

    public override bool ConditionMet()
    {
        if (gm.shipSelectionManager.currentShip == null) return false;
        return gm.shipSelectionManager.currentShip.stealthMode;
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 3;
    }
    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.STELLARIUM_UNION;
    }
}
