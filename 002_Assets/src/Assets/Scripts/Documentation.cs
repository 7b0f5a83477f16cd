/*
 * Strategy card that adds heat cost, plays a buff sound and passes the "documentation" key with
 * this card's world position to the player manager's addBmAnimated.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using TMPro;
using UnityEngine;

public class Documentation : Card
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }


    public override void cardAction()
    {
        base.cardAction();
        SoundEffectManager.instance.genericBuff();
        addHeatCost();
        ReferenceManager.instance.playerManager.addBmAnimated("documentation", this.transform.position);

    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading only switches initiativeCard on; this override changes nothing else.
        initiativeCard = true;
        

    }

    public override CardType getCardType()
    {
        return CardType.STRATEGY;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
