/*
 * Shrinks its unit's model to half size over one second, halves the damage its unit deals and
 * removes one movement point. The size is restored over one second when the effect ends.
 */
using DG.Tweening;
using TbsFramework.Cards;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class ShrinkCurse : BaseStatusEffect, CardDamageModifierInterface, UnitMovementModifierInterface
{
    public override void Start()
    {
        base.Start();
        
        ShortcutExtensions.DOScale(unit.unitOrientation.transform, new Vector3(.5f, .5f, 1f), 1f);
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (actorUnit == unit)
        {
            // Integer division truncates: damage 5 gives -2 and damage 1 gives 0.
            int modifier = -(damage / 2);
            return modifier;
        }
        return 0;
    }

    public override void effectEnded()
    {
        // With the unit gone there is nothing to rescale, and the base end steps are skipped too.
        if (unit == null)
        {
            return;
        }
        ShortcutExtensions.DOScale(unit.unitOrientation.transform, new Vector3(1, 1, 1f), 1f);
        base.effectEnded();
    }

    public float movementPointsModifier(float movementPoints, Unit actorUnit)
    {
        if (actorUnit != unit)
        {
            return 0;
        }
        return -1;
    }
    
    
}
