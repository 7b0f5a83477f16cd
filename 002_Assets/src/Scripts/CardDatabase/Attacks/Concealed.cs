/*
 * A laser attack that only works from stealth: isCardConditionSatisfied rejects a null unit or any
 * unit not in stealth mode. cardAction turns the actor toward the target and defers the hit to
 * applyDamage, which runs when the turning animation reports completion. An upgrade adds four
 * damage and keeps the card in hand.
 */
using TbsFramework.Grid;
using UnityEngine;
using TbsFramework.Units;

public class Concealed : Card
{
    public GameObject laserPrefab;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override bool isCardConditionSatisfied(BaseUnit unit)
    {
        if (unit == null) return false;
        return unit.stealthMode;
    }
    public override void cardAction()
    {
        base.cardAction();
        // The handler is attached before the animation starts, so it is already listening when
        // UnitTurningComplete fires.
        targeting.actorUnit.UnitTurningComplete += applyDamage;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        // Detaching first makes the handler run once per play, so a later turn of the same unit
        // does not deal this damage again.
        targeting.actorUnit.UnitTurningComplete -= applyDamage;
        addHeatCost();
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.LASER, false);
        attackType = AttackType.LASER;
        fireLaser(targeting.actorUnit, laserPrefab, null, true);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 4;
        cardRemainsInHand = true;
    }

    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }
    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.STELLARIUM_UNION;
    }
}
