/*
 * Ritual that doubles the player's current energy and then draws cards from the deck until the
 * hand reaches MAX_HAND_SIZE.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class TheBlackStar : RitualCard, DamageInterface
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
    }

    public override void cardRitualAction()
    {
        // Adding the value to itself doubles it: 3 energy becomes 6, and 0 stays 0.
        gm.playerCurrentEnergy += gm.playerCurrentEnergy;
        CardManager cm = ReferenceManager.instance.cardManager;
        // With 3 free slots it draws 3. A hand that is full or over the limit gives zero or less,
        // so nothing is drawn.
        int cardsToDraw = GameManager.MAX_HAND_SIZE - cm.cardsInHand.Count;
        if (cardsToDraw > 0)
        {
            gm.drawFromDeckToHand(cardsToDraw);
        }
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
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
