/*
 * Gives the artifact's unit +1 damage while a LockOnTick sits anywhere under the unit's
 * GameObject. CanTrigger and damageModifier run the same checks, so the trigger highlight and the
 * damage bonus stay in step.
 */
using TbsFramework.Units;
using UnityEngine;

public class ExposedManeuvers : ArtifactBase, CardDamageModifierInterface
{
    public override bool CanTrigger(Targeting targeting)
    {
        if (!isActive())
        {
            return false;
        }

        if (targeting.actorUnit != unit || null == targeting.actorUnit || null == targeting.targetedUnit)
        {
            return false;
        }

        if (unit.gameObject.GetComponentInChildren<LockOnTick>() != null)
        {
            return true;
        }

        return false;
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.VANGUARD;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }

    /// <summary>
    /// Returns an increment rather than a new total: 0 or 1, whatever the incoming damage. The card
    /// is never checked, so an attack without a card still qualifies.
    /// </summary>
    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card = null)
    {
        if (!isActive())
        {
            return 0;
        }

        if (actorUnit != unit || null == actorUnit || null == targetUnit)
        {
            return 0;
        }
        
        if (unit.gameObject.GetComponentInChildren<LockOnTick>() != null)
        {
            return 1;
        }

        return 0;
    }
}
