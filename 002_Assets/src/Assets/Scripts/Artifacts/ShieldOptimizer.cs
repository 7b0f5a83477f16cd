/*
 * As a shield modifier, returns the incoming gain as an extra amount whenever the owning unit
 * gives or receives at least 1 shield, and 0 otherwise.
 */
using TbsFramework.Units;

public class ShieldOptimizer : ArtifactBase, CardShieldModifierInterface
{
    public int shieldGainModifier(int shieldGain, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (isActive() == false)
        {
            return 0;
        }

        if (targetUnit != unit && actorUnit != unit)
        {
            return 0;
        }

        if (shieldGain < 1)
        {
            return 0;
        }

        logger.Info("Doubling shield");
        return shieldGain;
    }
}
