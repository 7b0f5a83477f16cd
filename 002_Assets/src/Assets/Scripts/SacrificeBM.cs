/*
 * Turns enemy losses into card draws. Each player-1 unit destroyed during player 0's regular,
 * non-intermediate turn adds to counter. A coroutine then waits one frame, draws that many cards,
 * and resets the counter.
 */
using System.Collections;
using TbsFramework.Units;
using UnityEngine;

public class SacrificeBM : BattleModifierBase
{
    public int counter;
    public bool running;
    public override void Initialize()
    {
        gm.OnUnitDestroyed += GmOnOnUnitDestroyed;
    }
    
    private void GmOnOnUnitDestroyed(object sender, AttackEventArgs e)
    {
        var d = (Unit)sender;
        if(d == null)
            return;
        if(d.PlayerNumber!=1)
            return;
        if(ReferenceManager.instance.endturnManager.inIntermediateTurn)
            return;
        if(gm.cellGridManager.CurrentPlayerNumber != 0)
            return;
        this.Invoke("blink",1.2f);
        counter += 1;
        // The running flag batches kills: units destroyed before the next frame, such as three
        // from one blast, start only one Draw, which draws 3 cards.
        if (!running)
        {
            running = true;
            StartCoroutine(Draw());
        }
    }

    IEnumerator Draw()
    {
        yield return null;
        gm.drawFromDeckToHand(counter);
        counter = 0;
        running = false;
    }

    public override bool conditionMet()
    {
        return NavigationManager.instance.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
