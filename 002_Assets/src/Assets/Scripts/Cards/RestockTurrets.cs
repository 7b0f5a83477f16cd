/*
 * Creates effectTimes attack-turret cards and effectTimes defense-turret cards and puts them
 * straight into the hand. Each created card costs no energy for a turn and is marked transient.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RestockTurrets : Card
{

    public override void Start()
    {
        base.Start();  
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        SoundEffectManager.instance.genericBuff();
        List<Card> creationCards = new List<Card>();
        for (int i = 0; i < effectTimes; i++)
        {
            creationCards.Add(gm.cardManager.createCardFromName("attackturret").GetComponent<Card>());
        }
        // Both loops use effectTimes, so effectTimes 1 creates two cards and effectTimes 2 creates
        // four.
        for (int i = 0; i < effectTimes; i++)
        {
            creationCards.Add(gm.cardManager.createCardFromName("defenseturret").GetComponent<Card>());
        }
        // The returned list is ignored, so the flags below are set on every created card, whether
        // or not it reached the hand.
        gm.DrawCardsToHandDirectly(creationCards, true);
        foreach (Card createdCard in creationCards)
        {
            // This card's gameObject is passed as the source of the zero-cost effect.
            createdCard.setEnergyCostZeroForATurn(gameObject);
            createdCard.transientCard = true;
        }
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }
    public override void upgradeCard()
    {        
        base.upgradeCard();
        effectTimes += 1;
    }
    public override Card.CardType getCardType()
    {
        return Card.CardType.TECH;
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
