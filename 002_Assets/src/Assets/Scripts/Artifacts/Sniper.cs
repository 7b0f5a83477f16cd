/*
 * Rewards long-range attacks. CanTrigger and damageModifier both require the owning unit to act on
 * a target at least 4 cells away, and the modifier then adds 1 damage.
 */
using TbsFramework.Units;

public class Sniper : ArtifactBase, CardDamageModifierInterface
{
    public override bool CanTrigger(Targeting targeting)
    {
        if (isActive() == false)
        {
            return false;
        }

        if (targeting.actorUnit != unit)
        {
            return false;
        }

        if (targeting.targetedUnit == null)
        {
            return false;
        }

        if (targeting.actorUnit.Cell.GetDistance(targeting.targetedUnit.Cell) < 4)
        {
            return false;
        }

        return true;
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (isActive() == false)
        {
            return 0;
        }

        if (actorUnit != unit || actorUnit == null || targetUnit == null)
        {
            return 0;
        }

        // A distance of 3 returns 0, and a distance of 4 or more returns 1; a missing actor or
        // target returns 0 earlier.
        if (actorUnit.Cell.GetDistance(targetUnit.Cell) >= 4)
        {
            logger.Info("Adding +1 damage : target is within 4 hex");
            return 1;
        }

        return 0;
    }
}
