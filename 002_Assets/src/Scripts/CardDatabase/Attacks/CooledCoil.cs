/*
 * A plasma attack that fires a second volley when the actor's heat is below zero at play time.
 * cardAction records that heat test in fireAgain, marks the actor as attacking and turns it toward
 * the target. onTurningComplete then starts fireAction, which fires one plasma shot per muzzle,
 * plus a second round a quarter second later when fireAgain is set. applyDamage expects a Canon as
 * sender and damages that Canon's target.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class CooledCoil : Card
{
    public GameObject plasmaPrefab;
    /// <summary>
    /// Carries the heat test from cardAction across the turn animation and the coroutine's delay to
    /// fireAction.
    /// </summary>
    bool fireAgain;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        // Reset first so that a value from a previous play cannot leak into this one.
        fireAgain = false;
        base.cardAction();
        // Heat is read before addHeatCost is called, so the test sees the heat from before this
        // card's cost is applied.
        if (targeting.actorUnit.currentHeat < 0)
        {
            fireAgain = true;
        }
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += onTurningComplete;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }


    public override int GetAttackDamageDryRun(TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit)
    {
        int damage = base.getAttackDamage();
        int multipler = 1;
        // Heat is read from targeting.actorUnit, not from the actorUnit parameter. For example,
        // base damage 5 at heat -1 previews as 10.
        if (targeting.actorUnit.currentHeat < 0)
        {
            multipler = 2;
        }
        return damage * multipler;
    }

    public override bool ConditionMet()
    {
        if (gm.shipSelectionManager.currentShip == null) return false;
        BaseShip currentShip = gm.shipSelectionManager.currentShip;
        return currentShip != null && currentShip.currentHeat < 0;
    }

    public IEnumerator fireAction()
    {
        targeting.actorUnit. MarkAsAttacking(targeting.targetedUnit);
        int muzzleCounter = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            if (muzzleCounter == 0)
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit, false);
            }
            else
            {
                firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit, false);
            }
            muzzleCounter++;
        }
        // The flag is cleared before the delay, so each play fires at most one extra volley.
        if (fireAgain)
        {
            fireAgain = false;
            yield return new WaitForSeconds(0.25f);
            muzzleCounter = 0;
            foreach (GameObject muzzle in targeting.actorUnit.muzzles)
            {
                if (muzzleCounter == 0)
                {
                    firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit, false);
                }
                else
                {
                    firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit, false);
                }
                muzzleCounter++;
            }
        }
    }

    public void onTurningComplete(object sender, System.EventArgs e)
    {
        targeting.actorUnit.UnitTurningComplete -= onTurningComplete;

        StartCoroutine(fireAction());
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        // The sender must be a Canon. Its targetUnit, not targeting.targetedUnit, receives the
        // damage.
        Canon script = (Canon)sender;
        script.targetUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.PLASMA, false);
        attackType = AttackType.PLASMA;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        depleteCard = false;
    }
    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
