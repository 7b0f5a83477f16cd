/*
 * While present, raises the damage its unit deals by half the incoming value, rounded up, and
 * shows a no-targets popup when applied. One stack is spent the first time the unit finishes an
 * execution; turn ends do not remove it.
 */
using System;
using TbsFramework.Cards;
using TbsFramework.Units;
using UnityEngine;

public class ChannelingTick : BaseStatusEffect, CardDamageModifierInterface
{
    public override void Start()
    {
        base.Start();
        
        string notargetsdetected = LocalHelper.GetValueForKeyInUI("no_targets");
        popupTextManager.spawnText(notargetsdetected, unit.transform, "string");
        
        unit.OnUnitFinishedExecution += OnUnitFinishedExecution;
    }

    private void OnUnitFinishedExecution(object sender, EventArgs e)
    {
        // Detaches first, so only the first finished execution after Start ticks.
        unit.OnUnitFinishedExecution -= OnUnitFinishedExecution;
        
        if (this == null)
        {
            return;
        }
        tick();
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        //do not remove at the end of turn
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card = null)
    {
        if (actorUnit != unit)
        {
            return 0;
        }

        float modifier = 0.5f;
        // The sign of 0.5 is 1, so this is ceil(damage / 2): damage 5 returns 3 and damage 4
        // returns 2.
        return (int)(Mathf.Sign(modifier) * Mathf.Ceil(damage * Mathf.Abs(modifier)));
    }
}
