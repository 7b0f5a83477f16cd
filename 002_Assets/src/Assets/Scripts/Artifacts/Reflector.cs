/*
 * Turns replenished shield into reflect stacks. Each shield point gained adds one to the counter,
 * and once the counter reaches 5 the unit gets one ReflectTick stack and the counter resets.
 */
using TbsFramework.Units;

public class Reflector : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        unit.ShieldReplinished += OnShieldReplenished;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.ShieldReplinished -= OnShieldReplenished;
        }
    }

    public void OnShieldReplenished(object sender, ShieldReplenishedArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        // Shield is counted per point, so a single refill of 5 triggers at once, while refills of
        // 2 and then 3 trigger on the second.
        for (var i = 0; i < e.ShieldVal; i++)
        {
            incrementCounter();
        }

        if (counter < 5)
        {
            return;
        }

        logger.Info("Gained five shield, adding one stack of reflector");
        var tick = unit.gameObject.GetComponentInChildren<ReflectTick>();
        if (tick == null)
        {
            tick = (ReflectTick)tickManager.addStatus(unit, "reflecttick");
        }

        tick.addStack(1);
        popupName();
        resetCounter();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.INDUSTRIALS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
