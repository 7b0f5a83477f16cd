using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Radioactive coating: each attack of the unit that deals damage also gives the unit hit as many stacks of
/// radioactive as the coating has. One stack of coating per turn of the unit.
/// </summary>
public class RadioactiveCoatingTick : BaseStatusEffect
{
    private GameManager gm;

    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
        gm = ReferenceManager.instance.gameManager;
        gm.UnitDefended += unitDefended;
    }

    public void unitDefended(object sender, AttackEventArgs e)
    {
        // Unity's == reports a destroyed component as null, and this handler stays on UnitDefended
        // until OnDestroy, so a late call must stop here.
        if (this == null || unit == null || stack <= 0)
        {
            return;
        }

        // Only this unit's own damaging hits on a different unit with armor left count;
        // radioactive hits are excluded so radioactive damage never adds more radioactive.
        if (e.Attacker != unit || e.Defender == null || e.Defender == unit || e.Damage <= 0
            || e.AttackType == AttackType.RADIOACTIVE || e.Defender.currentArmor <= 0)
        {
            return;
        }

        var radioactive = e.Defender.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (radioactive == null)
        {
            // An existing RadioactiveTick is reused, so repeated hits add onto one effect instead
            // of a second component.
            radioactive = (RadioactiveTick)tickManager.addStatus(e.Defender, "radioactivetick");
        }
        // Adds the coating's whole stack count per hit, e.g. 3 coating stacks give 3 radioactive
        // stacks.
        radioactive.addStack(stack);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (gm != null)
        {
            gm.UnitDefended -= unitDefended;
        }
    }
}
