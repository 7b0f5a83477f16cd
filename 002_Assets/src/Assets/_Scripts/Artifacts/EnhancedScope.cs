using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Changes damage from attack cards played by the artifact's unit by hex distance: a target 3 or
/// more cells away gets +2, one 2 or fewer cells away gets -1. CanTrigger always reports false.
/// </summary>
public class EnhancedScope : ArtifactBase, CardDamageModifierInterface
{
    public override bool CanTrigger(Targeting targeting)
    {
        if (!this.isActive())
            return false;
        if (targeting.actorUnit != this.unit)
            return false;
        targeting.card.getCardType();
        return false;
    }

    private void Update()
    {
    }

    public int damageModifier(int damage, TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit,
        Card card)
    {
        if (!this.isActive())
            return 0;
        if (actorUnit != this.unit ||
            actorUnit == null ||
            targetUnit == null)
            return 0;
        if (card.getCardType() != Card.CardType.ATTACK)
            return 0;
        // For example, a target 4 cells away returns 2 and one 2 cells away returns -1.
        if (actorUnit.Cell.GetDistance(targetUnit.Cell) >= 3)
        {
            logger.Info("Adding +1 damage : target is further than 4 hex away");
            return 2;
        }

        if (actorUnit.Cell.GetDistance(targetUnit.Cell) <= 2)
        {
            logger.Info("Reducing -1 damage : target is closer than 2 hex");
            return -1;
        }

        return 0;
    }
    
}
