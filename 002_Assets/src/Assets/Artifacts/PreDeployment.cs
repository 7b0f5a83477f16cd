/*
 * At battle start, gives the artifact's unit 3 attack drone stacks. gameStarted runs from the
 * battle-ready event that Initialize subscribes to.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

//Pre deployment artifact, at the start of the game, add 3 attack drone ticks to the player's unit.
public class PreDeployment : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnBattleReady += gameStarted;
    }

    private void OnDestroy()
    {
        if(gameManager != null)
            gameManager.OnBattleReady -= gameStarted;
    }

    public void gameStarted(object sender, EventArgs e){
        if(!isActive()) return;
        // Reuses an existing attack drone tick on the unit so the stacks add to it; a new one is
        // created through the tick manager only when none is found.
        var attackDroneTick = unit.gameObject.GetComponentInChildren<AttackDroneTick>();
        if (attackDroneTick == null)
        {
            attackDroneTick = (AttackDroneTick) tickManager.addStatus(unit, "attackdronetick");
        }

        attackDroneTick.addStack(3);
        popupName();
    }


    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.EXPEDITIONARIES;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
