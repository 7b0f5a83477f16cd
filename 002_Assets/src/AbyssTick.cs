/*
 * Status effect that parks its unit in the abyss. Starting it makes the unit immune and bars it
 * from acting and attacking for the combat. Ending the effect, or destroying its object while the
 * unit still exists, clears those flags and calls exitAbyss.
 */
using UnityEngine;

public class AbyssTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();

        unit.isImmune = true;
        unit.disabledThisCombat = true;
        unit.cantAct = true;
        unit.cantAttack = true;
        unit.enterAbyss();
    }

    public override void effectEnded()
    {
        base.effectEnded();

        unit.isImmune = false;
        unit.disabledThisCombat = false;
        unit.cantAct = false;
        unit.cantAttack = false;
        unit.exitAbyss();
    }

    public void OnDestroy()
    {
        base.OnDestroy();
        if (unit == null) return;
        
        unit.isImmune = false;
        unit.disabledThisCombat = false;
        unit.cantAct = false;
        unit.cantAttack = false;
        unit.exitAbyss();
        
    }
}
