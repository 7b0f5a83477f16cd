using System.Collections.Generic;
using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;

//The mine field artifact, every 10 mines launched by the player's units add a tactical mine card to the player's hand.
public class MineField : ArtifactBase
{
    
    public override void Initialize()
    {
        base.Initialize();
        gameManager.UnitFired += unitFired;
    }

    /// <summary>
    /// Unsubscribe so a destroyed artifact stops counting shots; the null check covers the game
    /// manager being torn down first.
    /// </summary>
    private void OnDestroy()
    {
        if(gameManager != null)
            gameManager.UnitFired -= unitFired;
    }

    //listens when a player's unit fired
    public void unitFired(object sender, FiredEventArgs e){

        //if this artifact wasn't equipped exit the function
        if(!isActive()) return;

        //if it wasn't a mine fired by the player's unit, then exit the function
        if(e.AttackType != AttackType.MINE || e.Attacker.PlayerNumber != 0) return; 
        incrementCounter();

        // Only the tenth qualifying mine gets past this; the counter is reset after the card is
        // added, so every ten mines give exactly one card.
        if(counter < 10) return;

        logger.Info("10 mines launched adding tactical mine to hand");
        GameObject gameCard = gameManager.cardManager.createCardFromName("tacticalmines");
        gameManager.DrawCardsToHandDirectly(new List<Card>{gameCard.GetComponent<Card>()}, true);
        popupName();
        resetCounter();
    }


    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.ASTRO_MEGACORP;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
