/*
 * Cuts the heat cost of laser attack cards by 1 while the owning unit is the selected ship.
 * CardsWithEffectApplied records which cards already carry the reduction so that no card gets it
 * twice. DoEffect covers the hand at Initialize and on selection, and the draw handler covers
 * cards drawn later. Deselection removes the reduction from the recorded cards and empties the
 * list, while turn end only empties the list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ThermalControls : ArtifactBase
{
    /// <summary>
    /// Cards currently given the -1 heat cost by this artifact; membership in this list is the only
    /// guard against applying it twice.
    /// </summary>
    public List<Card> CardsWithEffectApplied = new List<Card>();
    public override void Initialize()
    {
        base.Initialize();

        unit.UnitSelected += UnitOnUnitSelected;
        unit.UnitDeselected += UnitOnUnitDeselected;
        gameManager.OnCardPlayed += GameManagerOnOnCardPlayed;
        gameManager.OnCardDrawn += GameManagerOnOnCardDrawn;
        gameManager.cellGridManager.PlayerTurnEnded += CellGridManagerOnPlayerTurnEnded;
        counter = 1;
        // Applies the reduction to the current hand right away instead of waiting for a selection
        // event.
        DoEffect();
        popupName();
    }
    
    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitSelected -= UnitOnUnitSelected;
            unit.UnitDeselected -= UnitOnUnitDeselected;
        }
        
        if (gameManager != null) {
            gameManager.OnCardPlayed -= GameManagerOnOnCardPlayed;
            gameManager.OnCardDrawn -= GameManagerOnOnCardDrawn;
            
            if (gameManager.cellGridManager != null) {
                gameManager.cellGridManager.PlayerTurnEnded -= CellGridManagerOnPlayerTurnEnded;
            }
        }
    }
    
    private void CellGridManagerOnPlayerTurnEnded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Only the list is cleared here; the heat cost bonus already on the cards is not touched.
        CardsWithEffectApplied.Clear();
    }

    private void GameManagerOnOnCardDrawn(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // The drawn card arrives as the event sender, not in the event args.
        var card = (Card)sender;
        // A card drawn while another ship is selected is skipped here, and DoEffect picks it up
        // when this unit is next selected.
        if (ReferenceManager.instance.shipSelectionManager.currentShip == unit && !CardsWithEffectApplied.Contains(card))
        {
            if (card.IsStatusOrCurseOrRitual())
            {
                return;
            }

            if (!IsLaserAttack(card))
            {
                return;
            }

            // gameObject is passed as the bonus source, and the same source is given to
            // removeReducedHeatCostForATurn on deselection.
            card.addHeatCostBonus(-1, gameObject);
            
            CardsWithEffectApplied.Add(card);
        }
    }

    private void UnitOnUnitDeselected(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Only cards recorded in the list have the reduction removed.
        foreach (var card in CardsWithEffectApplied)
        {
            card.removeReducedHeatCostForATurn(gameObject);
            card.initCardStats(false);
        }
        CardsWithEffectApplied.Clear();
    }

    private void GameManagerOnOnCardPlayed(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }
    }

    private void UnitOnUnitSelected(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }
        DoEffect();
    }
    
    public void DoEffect()
    {
        if (!isActive())
        {
            return;
        }

        // Status, curse and ritual cards, cards already reduced, and cards that are not laser
        // attacks are all skipped.
        foreach (var card in gameManager.cardManager.cardsInHand)
        {
            if (card.IsStatusOrCurseOrRitual())
            {
                continue;
            }
            if (CardsWithEffectApplied.Contains(card))
            {
                continue;
            }

            if (!IsLaserAttack(card))
            {
                continue;
            }
            card.addHeatCostBonus(-1, gameObject);
            CardsWithEffectApplied.Add(card);
        }
    }

    private bool IsLaserAttack(Card card)
    {
        // A laser attack is a card of type ATTACK with at least one keyword exactly equal to
        // "Laser"; the comparison is case-sensitive.
        var hasLaserKeyword = card.keywordsUIManager.Keywords.Where(x => x.keyword == "Laser").ToList().Count > 0;

        if (card != null && card.getCardType() == Card.CardType.ATTACK && hasLaserKeyword)
        {
            return true;
        }

        return false;
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.EXPEDITIONARIES;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
