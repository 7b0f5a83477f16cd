/*
 * When the battle is ready, listens for overheating of the first player ship only. Half a second
 * after that ship overheats, if it is player 0's turn, card interaction is disabled and a new
 * teleport card goes straight into the hand.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

public class SpaceDisplacementBM : BattleModifierBase
{
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override void battleReady(object sender, System.EventArgs e)
    {
        base.battleReady(sender, e);
        Act();
    }

    void Act()
    {
        ((BaseShip)gm.cellGridManager.GetPlayerShipUnits()[0]).OnShipOverheat += onShipOverheat;
    }
    
    public void onShipOverheat(object sender, System.EventArgs eventArgs)
    {
        StartCoroutine(overheat());
    }

    private IEnumerator overheat()
    {
        yield return new WaitForSeconds(0.5f);
        // The turn is checked after the delay, so an overheat just before the turn changes gives
        // no card.
        if (gm.cellGridManager.CurrentPlayerNumber == 0)
        {
            gm.disableCardInteractability();
            List<Card> cards = new List<Card>();
            cards.Add(gm.cardManager.createCardFromName("teleport").GetComponent<Card>());
            blink();
            gm.DrawCardsToHandDirectly(cards, true);
        }
    }
}
