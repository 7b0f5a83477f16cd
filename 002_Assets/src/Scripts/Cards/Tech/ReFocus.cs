/*
 * Tech card that checks for player 1 units within 3 cells of the acting ship. If there are none,
 * it draws one laser card from the deck and gives it +1 range for a turn. ConditionMet runs the
 * same search, so the card can only be played when no such unit is near.
 */
using System;
using TbsFramework.Cells;

public class ReFocus : Card {
    public override void Start() {
        base.Start();
    }


    public override void cardAction() {
        base.cardAction();
      
        addHeatCost();
       
        
        bool playerThreat = false;
        // The cast needs the actor's cell to be a Hexagon. A single player 1 unit anywhere in the
        // radius blocks the effect.
        foreach(var cell in ((Hexagon)targeting.actorUnit.Cell).GetCellsInRadius(targeting.actorUnit.Cell,cellGrid.Cells,3))
        {
            foreach(var unit in cell.GetCurrentUnits())
            {
                if(unit.PlayerNumber == 1)
                {
                    playerThreat = true;
                }
            }
        }


        if(!playerThreat)
        {
            foreach (var card in gm.drawFromDeckToHandByAttackType(CardAttackType.LASER, 1)) {
                // The range bonus names this card's gameObject as its source.
                card.addRangeModForATurn(1,this.gameObject);
            }
        }
       
    }

    public override void applyDamage(object sender, EventArgs e) {
      
    }

    public override bool ConditionMet()
    {
        if (targeting == null)
        {
            return false;
        }

        if (targeting.actorUnit == null)
        {
            return false;
        }
        bool playerThreat = false;
        foreach(var cell in ((Hexagon)targeting.actorUnit.Cell).GetCellsInRadius(targeting.actorUnit.Cell,cellGrid.Cells,3))
        {
            foreach(var unit in cell.GetCurrentUnits())
            {
                if(unit.PlayerNumber == 1)
                {
                    playerThreat = true;
                }
            }
        }

        return !playerThreat;
    }


    public override void upgradeCard() {
        base.upgradeCard();
       energyCost--;
    }


    public override CardType getCardType() {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.RARE;
    }
    

    public override CardFaction GetCardFaction() {
        return CardFaction.EXPEDITIONARIES;
    }
}
