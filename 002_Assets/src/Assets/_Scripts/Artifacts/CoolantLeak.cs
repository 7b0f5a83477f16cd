/*
 * Raises the heat gained, lost and cooled down by the artifact's unit by heatRate each time,
 * through the three UnitHeatModifierInterface methods, and returns 0 for other units or while
 * inactive.
 */
using TbsFramework.Units;

public class CoolantLeak : ArtifactBase, UnitHeatModifierInterface
{
    /// <summary>
    /// Added to each heat change of this unit; at the default of 1, a gain of 3 becomes 4.
    /// </summary>
    public int heatRate = 1;

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.INDUSTRIALS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }

    public int heatGain(int heat, int gain, Unit unit)
    {
        if (!isActive()) return 0;
        if (unit != this.unit) return 0;
        logger.Info("heatGain increased");
        return heatRate;
    }

    public int heatLoss(int heat, int heatLoss, Unit unit)
    {
        if (!isActive()) return 0;
        if (unit != this.unit) return 0;
        logger.Info("heatLoss increased");
        return heatRate;
    }

    public int heatCoolDown(int heat, int heatLoss, Unit unit)
    {
        if (!isActive()) return 0;
        if (unit != this.unit) return 0;
        logger.Info("heatCoolDown increased");
        return heatRate;
    }
}
