/*
 * Ritual card whose ritual effect calls addBmAnimated with "blacktomebm" at the card's position.
 * Every other behaviour comes from RitualCard.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class BlackTome : RitualCard
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
    }

    /// <summary>
    /// Called from RitualCard's play animation sequence after the shake delay.
    /// </summary>
    public override void cardRitualAction()
    {
        ReferenceManager.instance.playerManager.addBmAnimated("blacktomebm", transform.position);
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.COMMON;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.RITUAL;
    }
    
}
