/*
 * Counts attack cards played by the artifact's unit and, on every third one, places an attack
 * turret on a random free cell and registers it with the grid manager. onCardPlayed drives the
 * shared counter and resets it after each turret. CanTrigger lets targeting know when the next
 * attack card would be the third.
 */
using System;
using System.Linq;
using TbsFramework.Grid;
using DG.Tweening;
using UnityEngine;

//Pusher artifact, when 3 attack cards are played, create an attack turret on a random empty cell.
public class Pusher : ArtifactBase
{
    public GameObject attackTurret;
    private CellGrid cellGrid;
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnCardPlayed += onCardPlayed;
        cellGrid = GameObject.Find("CellGrid")?.GetComponent<CellGrid>();
    }

    private void OnDestroy()
    {
        if(gameManager != null)
            gameManager.OnCardPlayed -= onCardPlayed;
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if(targeting.actorUnit != unit) return false;
        if(!isActive()) return false;
        // A counter of 2 means the card being targeted would complete the set of three.
        if (counter != 2) return false;
        if(targeting.card != null && targeting.card.getCardType() == Card.CardType.ATTACK ) return true;
        return false; 
    }

    //listen to when the player's unit plays an attack card
    public void onCardPlayed(object sender, EventArgs e)
    {
        if(!isActive())return;

        var cardPlayed = (CardPlayedArgs) e;
        // Only attack cards from this unit advance the counter; other cards and other actors leave
        // it unchanged.
        if (cardPlayed.card.getCardType() == Card.CardType.ATTACK &&
            cardPlayed.actorUnit != null && cardPlayed.actorUnit == unit)
        {
            incrementCounter();
            if(counter < 3)return;

            logger.Info("Three attacks played, launching turret");
            
            //get all cells that are free
            var emptyCellList = gameManager.cellGridManager.Cells.Where(c => !c.IsTaken).ToList();
            //Choose a random cell in the grid that's empty.
            var teleportLocation = emptyCellList[RandomManager.instance.battleRandom.Next(0, emptyCellList.Count)];

            // The turret spawns at the unit's position, is parented under the grid's unit root, is
            // then moved to the chosen cell and is added to the grid manager's turrets.
            var turret = Instantiate(attackTurret, unit.transform.position, unit.transform.rotation).GetComponent<Turret>();
            turret.gameObject.transform.parent = cellGrid.unitRoot.transform;
            turret.moveToCell(teleportLocation);
            gameManager.cellGridManager.AddTurretUnit(turret.GetComponent<Turret>());
            resetCounter();
            popupName();
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
