using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;

//Plasma accelerator artifact, every time the player's unit fires 3 plasma attacks then the player draws a card and sets the energy cost to zero for a turn.
public class PlasmaAccelerator : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.UnitFired += unitFired;
    }

    private void OnDestroy()
    {
        if(gameManager != null)
            gameManager.UnitFired -= unitFired;
    }

    //listens when a player's unit fired
    public void unitFired(object sender, FiredEventArgs e){

        //if this artifact wasn't equipped exit the function
        if(!isActive()) return;

        //if it wasn't a plasma attack by the player's unit that has the
        // artifact equipped, then exit the function
        if(e.AttackType != AttackType.PLASMA || e.Attacker.PlayerNumber != 0 || e.Attacker != unit) return; 
        // Only plasma attacks by this artifact's own unit count. The third one triggers the
        // effect, and the counter is reset afterwards.
        incrementCounter();

        if(counter < 3) return;
        logger.Info("3 plasma attacks fired, drawing a card and setting it to zero");
        // One card is drawn. If none comes back, the loop is skipped, but the popup and the reset
        // still happen.
        var drawnCards = gameManager.drawFromDeckToHand(1);
        foreach (var drawnCard in drawnCards)
        {
            // This gameObject is passed as the source of the zero-cost effect.
            drawnCard.setEnergyCostZeroForATurn(gameObject);
        }
        popupName();
        resetCounter();

    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.DOMINION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
