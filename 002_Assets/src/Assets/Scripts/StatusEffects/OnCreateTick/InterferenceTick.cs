/*
 * Status effect that shortens targeting by one: Start lowers rangeBonus by 1, and effectEnded
 * gives it back.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// when created, gain extra -1 to targeting distance
/// </summary>
public class InterferenceTick : BaseStatusEffect, CardRangeModifierInterface
{
    public override void Start()
    {
        base.Start();
        this.unit.rangeBonus += -1;
    }

    public override void effectEnded()
    {
        base.effectEnded();
        this.unit.rangeBonus++;
    }

    public override void turnEnded(object sender, System.EventArgs e)
    {
    }

    public int rangeModifierInterface(int range, Unit actorUnit, Unit targetUnit, Card card){
        // The -1 applies when the affected unit is either the card's user or its target; any other
        // pairing gets 0.
        if (this.unit != actorUnit && this.unit != targetUnit){
            return 0;
        }
        return -1;
    }

}
