/*
 * Applies heat and a buff sound, then calls addBmAnimated with "ricochet" at this card's position.
 * Upgrading sets initiativeCard.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Ricochet : Card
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
        ReferenceManager.instance.playerManager.addBmAnimated("ricochet", transform.position);
    }

    public override void upgradeCard()
    {        
        base.upgradeCard();
        // The upgrade changes only the initiativeCard flag; the effect is unchanged.
        initiativeCard = true;
    }
    public override Card.CardType getCardType()
    {
        return Card.CardType.STRATEGY;
    }
    
    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }    

}
