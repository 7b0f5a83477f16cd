/*
 * Tech card that spreads every existing poison mist one cell outward by spawning radioactiveMist
 * on each neighbouring cell that has no mist yet.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class RadioactiveWind : Card
{
    public GameObject radioactiveMist;
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
       addHeatCost();
       SoundEffectManager.instance.radioactiveTick();

       // cells first collects every mist cell, so new mist is never placed on a covered cell. It
       // then gains each new cell, so a neighbour shared by two mists gets only one mist.
       List<Cell> cells = new List<Cell>(); 
       PoisonMist[] poisonMist = cellGrid.GetPoisonMist().ToArray();
       foreach (var mist in poisonMist)
       {
           cells.Add(mist.cell);
          
       }
       // The mist list is copied before any mist is added, so new mist does not spread again in
       // the same play and growth is one ring per play.
       foreach (var mist in cellGrid.GetPoisonMist().ToArray())
       {
           var cell=mist.cell.GetNeighbours(cellGrid.Cells);
           foreach (var c in cell)
           {
               if (!cells.Contains(c))
               {
                   GameObject go=Instantiate(radioactiveMist, c.transform.position, Quaternion.identity);
                   // The new mist is given its cell before it is registered with the grid.
                   go.GetComponent<PoisonMist>().cell = c;
                   cellGrid.AddPoisonMist(go.GetComponent<PoisonMist>());
                   cells.Add(c);
               }
           }
       }
    
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
      rewindCard = true;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.DOMINION;
    }
}
