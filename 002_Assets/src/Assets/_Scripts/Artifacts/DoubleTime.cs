/*
 * Gives the artifact's unit 2 movement points for its first attack card each player turn. The
 * card-played handler sets applied so later attacks that turn do nothing, and the
 * player-turn-ended handler clears it. Both handlers are subscribed in Initialize and removed in
 * OnDestroy.
 */
using System;
using UnityEngine;

public class DoubleTime : ArtifactBase
{
    /// <summary>
    /// True once the bonus has been given in the current player turn.
    /// </summary>
    public bool applied;

    public override void Initialize()
    {
        base.Initialize();
        this.gameManager.OnCardPlayed += this.GameManagerOnOnCardPlayed;
        this.gameManager.cellGridManager.PlayerTurnEnded += this.CellGridManagerOnPlayerTurnEnded;
    }

    private void OnDestroy()
    {
        if (this.gameManager != null)
        {
            this.gameManager.OnCardPlayed -= this.GameManagerOnOnCardPlayed;
            if (this.gameManager.cellGridManager != null)
                this.gameManager.cellGridManager.PlayerTurnEnded -= this.CellGridManagerOnPlayerTurnEnded;
        }
    }

    /// <summary>
    /// Clears the flag only while active; while inactive it stays as it was until the next active
    /// turn end.
    /// </summary>
    private void CellGridManagerOnPlayerTurnEnded(object sender, EventArgs e)
    {
        if (!this.isActive())
            return;
        this.applied = false;
    }

    private void GameManagerOnOnCardPlayed(object sender, EventArgs e)
    {
        if (!this.isActive() || this.applied)
            return;
        CardPlayedArgs cardPlayedArgs = (CardPlayedArgs) e;
        // Only attack cards played by this artifact's own unit count.
        if (cardPlayedArgs.card.getCardType() != Card.CardType.ATTACK || !(cardPlayedArgs.actorUnit != null) || !(cardPlayedArgs.actorUnit == this.unit))
            return;
        this.applied = true;
        this.unit.addMovementPoints(2);
        this.popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
