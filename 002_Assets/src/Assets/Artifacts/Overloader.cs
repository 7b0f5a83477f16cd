/*
 * Every second player turn start, doubles the damage of each mine unit on the grid. turnStarted
 * counts turns with the shared counter and resets it after the doubling, so the effect fires on
 * the 2nd, 4th, 6th active turn and so on.
 */
using System;
using TbsFramework.Grid;
using DG.Tweening;
using UnityEngine;

//When the player chooses this artifact every 2 turns the player's mines doubles their damage.
public class Overloader : ArtifactBase
{
    private CellGrid cellGrid;
    public override void Initialize()
    {
        base.Initialize();
        gameManager.cellGridManager.PlayerTurnStarted += turnStarted;
        cellGrid = GameObject.Find("CellGrid")?.GetComponent<CellGrid>();
    }

    
    private void OnDestroy()
    {
        if(gameManager != null && gameManager.cellGridManager != null)
            gameManager.cellGridManager.PlayerTurnStarted -= turnStarted;
    }

    public void turnStarted(object sender, EventArgs e){
        if(!isActive())return;
        incrementCounter();
        if(counter < 2) return;
        foreach (var mine in cellGrid.GetMineUnits())
        {
            logger.Info("Doubling mines damage");
            // Doubles the value getDamage returns at that moment, so a mine reading 3 is set to 6.
            mine.setDamage(2 * mine.getDamage());
        }
        resetCounter();
        popupName();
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
