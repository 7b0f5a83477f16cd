using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Slowed: the unit has one movement point less while the effect lasts, one stack per turn of the unit.
/// </summary>
public class SlowTick : BaseStatusEffect, UnitMovementModifierInterface
{
    public float movementReduction = 1f;

    public override void Start()
    {
        base.Start();
    }

    public float movementPointsModifier(float movementPoints, Unit actorUnit)
    {
        if (actorUnit != unit || stack <= 0)
        {
            return 0;
        }
        return -Mathf.Min(movementReduction, Mathf.Max(movementPoints, 0f));
    }
}
