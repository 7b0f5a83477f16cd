/*
 * Adds a stealth-assault battle mod when played and sets it up from this card. The mod's
 * attackDamage takes this card's effectTimes, and its description copies the card text, so it
 * shows the same values as the card.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Cells.Pathfinding;
using TbsFramework.Units;
using UnityEngine;
using TbsFramework.Units.Abilities;
using TbsFramework;

public class StealthAssault : Card
{
    public override void Start()
    {
        base.Start();

    }


    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        var mod = gm.battleModManager.addMod("stealthassault");
        // addMod can return null; in that case nothing is set up.
        if(mod!= null){
            mod.GetComponent<StealthAssaultBM>().attackDamage = effectTimes;
            mod.GetComponent<StealthAssaultBM>().description = cardText.text;
        }
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading raises the mod's damage by 2, for example from 3 to 5.
        effectTimes += 2;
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
        return Card.CardFaction.STELLARIUM_UNION;
    }
}
