/*
 * A missile card that also changes homing missile cards while it sits in hand. damageModifier
 * returns 1 for any card whose internal ID is 'homingmissile', and only while this card is in
 * hand. When this card is drawn and when its missile lands, each homing missile card in hand has
 * setModifiedStats(null) called on it.
 */
using TbsFramework.Cells;
using UnityEngine;

public class WarheadEnforcer : Card, CardDamageModifierInterface
{
    public GameObject missilePrefab;
    public override void Start()
    {
        base.Start();
    }
    public override void onCardDrawn()
    {
        base.onCardDrawn();
        // Null entries in hand are skipped. Every card with the 'homingmissile' ID gets
        // setModifiedStats(null) once this card is in hand.
        foreach(Card c in gm.cardManager.cardsInHand)
        {
            if(c != null && c.getInternalID() == "homingmissile")
            {
                c.setModifiedStats(null);
            }
        }
    }
    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        fireMissile(targeting.actorUnit, missilePrefab);
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {
        // The targeted unit takes missile damage from the actor when the missile reports impact.
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE);
        attackType = AttackType.MISSILE;
        // The homing missile cards in hand are refreshed again after the hit, mirroring the call
        // in onCardDrawn.
        foreach (Card c in gm.cardManager.cardsInHand)
        {
            if (c != null && c.getInternalID() == "homingmissile")
            {
                c.setModifiedStats(null);
            }
        }
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // When upgraded, the card stays in hand after being played.
        cardRemainsInHand = true;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;

    }

    /// <summary>
    /// The returned value is fixed and doesn't depend on the incoming damage or units. It is 1 for
    /// homing missiles and 0 for any other card.
    /// </summary>
    public int damageModifier(int damage, TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit, Card card)
    {
        // If this card is not in hand, no card gets the modifier.
        if (!gm.cardManager.cardsInHand.Contains(this))
        {
            return 0;
        }
        if (card != null && card.getInternalID() == "homingmissile")
        {
            return 1;
        }
        return 0;
        
    }
}
