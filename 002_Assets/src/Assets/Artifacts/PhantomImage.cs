using System;
using DG.Tweening;
using UnityEngine;

//Phasic image artifact. Every time the player's unit fully moves, (fully spends movement pooints) add 2 evasion stacks
public class PhantomImage : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        unit.UnitMoveFinished += UnitMoveFinished;
    }

    private void OnDestroy()
    {
        if(unit != null)
            unit.UnitMoveFinished -= UnitMoveFinished;
    }
    //This function adds two evasion stacks to the unit when it fully moved
    public void UnitMoveFinished(object sender, EventArgs e)
    {
        if(!isActive()) return;
        if (unit.fullyMovedThisTurn && isActive())
        {
            logger.Info("Movement points spent, adding two evasion stacks");
            // An existing evasion tick is reused so the stacks build up on one status; a new tick
            // is created only when there is none.
            var evasionTick = unit.gameObject.GetComponentInChildren<EvasionTick>();
            if (evasionTick == null)
            {
                evasionTick = (EvasionTick) tickManager.addStatus(unit, "evasiontick");
            }

            // Two stacks are added for each move that spends all movement points.
            evasionTick.addStack(2);
            popupName();
        }
    }
}
