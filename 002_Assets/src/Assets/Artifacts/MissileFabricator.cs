/*
 * At battle start, waits one second and then puts numOfMissileCards homing missile cards into the
 * player's hand in one batch. Initialize subscribes gameStarted to the battle-ready event and
 * OnDestroy unsubscribes it. gameStarted only starts the coroutine, so the delay does not hold up
 * the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

//Missile fabricator artifact. at the start of each battle adds homing missile cards to the player's hand
public class MissileFabricator : ArtifactBase
{

    

    /// <summary>
    /// Inspector-settable count; zero or less creates no cards, but the hand call and the popup
    /// still run.
    /// </summary>
    public int numOfMissileCards = 2;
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
        StartCoroutine(trigger());
    }

    public IEnumerator trigger(){
        yield return new WaitForSeconds(1);
        logger.Info("Start of combat, adding two homing missiles to hand");
        var gameCards = new List<Card>();
        for (int i = 0; i < numOfMissileCards; i++)
        {   
            gameCards.Add(gameManager.cardManager.createCardFromName("homingmissile").GetComponent<Card>());
        }
        gameManager.DrawCardsToHandDirectly(gameCards, true);
        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.ASTRO_MEGACORP;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
