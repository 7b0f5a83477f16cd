/*
 * Ritual that gives every player ship unit 2 DeathlessTick stacks. If a unit has no such status
 * yet, one is added through the tick manager first.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TbsFramework.Cells;
using TbsFramework.Units;

public class DeathlessCurse : RitualCard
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
        foreach(BaseUnit unit in gm.cellGridManager.GetPlayerShipUnitsWithPayload())
        {
            // An existing tick is reused, so stacks accumulate: a unit with 1 stack ends with 3.
            DeathlessTick tick = unit.gameObject.GetComponentInChildren<DeathlessTick>();
            if (tick == null)
            {
                tick =(DeathlessTick)tickManager.addStatus(unit,"deathlesstick");
            }
            tick.addStack(2);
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
