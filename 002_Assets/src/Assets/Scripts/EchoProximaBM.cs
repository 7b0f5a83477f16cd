/*
 * Ties card malfunctions to the turn cycle in battle. When the player ends a turn, every hand card
 * that is not a status, curse or ritual starts to malfunction, and the ships gain shield if energy
 * is left over. When the next hand is dealt, a hand where every card malfunctions is repaired and
 * adds one bonus draw. checkAndTriggerFix is then hooked to card draws until the turn ends, and it
 * also runs after every card played.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class EchoProximaBM : BattleModifierBase, PlayerNumberOfCardDrawInterface
{
    EndTurnManager endTurnManager;
    public int bonusCardDraw;

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override void Initialize()
    {
        // Outside battle, or when there is no end-turn manager, no handlers are subscribed and the
        // modifier does nothing.
        if (!conditionMet())
            return;

        gm = ReferenceManager.instance.gameManager;
        endTurnManager = ReferenceManager.instance.endturnManager;
        if (endTurnManager == null)
        {
            return;
        }

        endTurnManager.OnPlayerEndedTurn += EndTurnManagerOnOnPlayerEndedTurn;
        gm.OnHandDealt += GmOnOnHandDealt;
        gm.OnCardPlayed += checkAndTriggerFix;
    }
    /// <summary>
    /// Scans the hand in order for runs of three adjacent malfunctioning cards, and a working card
    /// restarts the run. For a hand M,M,W,M,M,M the first two are dropped at W, and the last three
    /// are repaired and cost no energy or heat this turn.
    /// </summary>
    private void checkAndTriggerFix(object sender, System.EventArgs e)
    {
        var checkList = new List<Card>();
        foreach (var c in gm.cardManager.cardsInHand)
        {
            if(c.isMalfunction)
                checkList.Add(c);
            else
                checkList = new List<Card>();
            if (checkList.Count == 3)
            {
                foreach (var cc in checkList)
                {
                    cc.setMalfunction(false);
                    cc.setEnergyCostZeroForATurn(gameObject);
                    cc.setHeatCostZeroForATurn(gameObject);
                }

                checkList = new List<Card>();
            }
        }
    }
    
    private void GmOnOnHandDealt(object sender, System.EventArgs e)
    {
        blink();
        var s = gm.cardManager.cardsInHand.Where(c => c.isMalfunction).ToList().Count;
        if(s != 0 
            && gm.cardManager.cardsInHand.Count() == s)
        {
            foreach (var c in gm.cardManager.cardsInHand)
            {
                c.setMalfunction(false);
            }
            bonusCardDraw++;
        }

        gm.setCardsPlayableState();
        gm.OnCardDrawn += checkAndTriggerFix;
        checkAndTriggerFix(this, System.EventArgs.Empty);
    }

    private void EndTurnManagerOnOnPlayerEndedTurn(object sender, System.EventArgs e)
    {
        blink();
        foreach (var c in gm.cardManager.cardsInHand)
        {
            if(!c.IsStatusOrCurseOrRitual())
                c.setMalfunction(true);
        }

        if (gm.playerCurrentEnergy > 0)
        {
            foreach (var u in gm.cellGridManager.GetPlayerShipUnits())
            {
                var sg = getShieldGain(2, u,u);
                u.replenishShield(sg);
            }
        }
        
        gm.OnCardDrawn -= checkAndTriggerFix;
    }

    /// <summary>
    /// Ignores the argument and returns bonusCardDraw, which this class only ever increments.
    /// </summary>
    public int numberOfCardsToDraw(int numCardsToDraw)
    {
        return bonusCardDraw;
    }
}
