using System;
using UnityEngine;

public class DoubleTime : ArtifactBase
{
    public bool applied;

    public override void Initialize()
    {
        base.Initialize();
        this.gameManager.OnCardPlayed += this.GameManagerOnOnCardPlayed;
        this.gameManager.cellGridManager.PlayerTurnEnded += this.CellGridManagerOnPlayerTurnEnded;
    }

    private void OnDestroy()
    {
        if ((UnityEngine.Object) this.gameManager != (UnityEngine.Object) null)
        {
            this.gameManager.OnCardPlayed -= this.GameManagerOnOnCardPlayed;
            if ((UnityEngine.Object) this.gameManager.cellGridManager != (UnityEngine.Object) null)
                this.gameManager.cellGridManager.PlayerTurnEnded -= this.CellGridManagerOnPlayerTurnEnded;
        }
    }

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
        if (cardPlayedArgs.card.getCardType() != Card.CardType.ATTACK || !((UnityEngine.Object)cardPlayedArgs.actorUnit != (UnityEngine.Object)null) || !((UnityEngine.Object)cardPlayedArgs.actorUnit == (UnityEngine.Object)this.unit))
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
