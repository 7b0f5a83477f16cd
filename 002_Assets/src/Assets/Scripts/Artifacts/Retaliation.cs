/*
 * Converts damage taken into explosive drones. Each hit with a known attacker adds its damage to
 * the counter, and at 12 or more the unit gains four ExplosiveDroneTick stacks and the counter
 * resets. The total also resets whenever the grid reports a turn ended, so only damage taken
 * within one turn adds up.
 */
using TbsFramework.Units;

public class Retaliation : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        unit.UnitAttacked += UnitOnUnitAttacked;
        gameManager.cellGridManager.TurnEnded += CellGridManagerOnTurnEnded;
    }

    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitAttacked -= UnitOnUnitAttacked;
        }

        if (gameManager != null && gameManager.cellGridManager != null)
        {
            gameManager.cellGridManager.TurnEnded -= CellGridManagerOnTurnEnded;
        }
    }

    private void CellGridManagerOnTurnEnded(object sender, System.EventArgs e)
    {
        resetCounter();
    }

    private void UnitOnUnitAttacked(object sender, AttackEventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        if (e.Attacker == null)
        {
            return;
        }

        // Example: hits of 5, 4 and 3 in one turn raise the counter to 5, 9 and 12, triggering on
        // the third.
        SetCounter(counter + e.Damage);

        if (counter < 12)
        {
            return;
        }

        var tick = unit.gameObject.GetComponentInChildren<ExplosiveDroneTick>();
        if (tick == null)
        {
            tick = (ExplosiveDroneTick)tickManager.addStatus(unit, "explosivedronetick");
        }

        tick.addStack(4);
        popupName();
        resetCounter();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.EXPEDITIONARIES;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
