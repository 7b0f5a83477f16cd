/*
 * Whenever the owning unit plays a movement card, it gains movement points equal to what it has at
 * that moment, so 3 points become 6, and the artifact name pops up. It listens to the game
 * manager's OnCardPlayed event and detaches in OnDestroy.
 */
using System;
using UnityEngine;

public class SpringAttack : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnCardPlayed += GameManagerOnOnCardPlayed;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnCardPlayed -= GameManagerOnOnCardPlayed;
        }
    }

    private void GameManagerOnOnCardPlayed(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }
        // The direct cast means every OnCardPlayed raiser must pass CardPlayedArgs, or this
        // throws.
        var args = (CardPlayedArgs)e;
        if (args.card.getCardType() == Card.CardType.MOVEMENT && args.actorUnit != null && args.actorUnit == unit)
        {
            unit.addMovementPoints(unit.getMovementPoints());
            popupName();
        }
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
