/*
 * Once per cycle, the first time the owning unit attacks a defender, it puts one KineticStressTick
 * stack on that defender. The used flag blocks further stacks and is cleared each time the enemy
 * turn ends. CanTrigger returns true for this unit's ATTACK cards, and also whenever used is set.
 */
using TbsFramework.Units;

public class Shunt : ArtifactBase
{
    private bool used;

    public override void Initialize()
    {
        base.Initialize();
        gameManager.UnitDefended += UnitOnUnitAttacked;
        gameManager.cellGridManager.EnemyTurnEnded += CellGridManagerOnEnemyTurnEnded;
    }

    private void OnDestroy()
    {
        if (gameManager != null && gameManager.cellGridManager != null)
        {
            gameManager.UnitDefended -= UnitOnUnitAttacked;
            gameManager.cellGridManager.EnemyTurnEnded -= CellGridManagerOnEnemyTurnEnded;
        }
    }

    private void CellGridManagerOnEnemyTurnEnded(object sender, System.EventArgs e)
    {
        used = false;
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (targeting.actorUnit != unit)
        {
            return false;
        }

        if (!isActive())
        {
            return false;
        }

        if (used)
        {
            return true;
        }

        if (targeting.card != null && targeting.card.getCardType() == Card.CardType.ATTACK)
        {
            return true;
        }

        return false;
    }

    private void UnitOnUnitAttacked(object sender, AttackEventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        if (used)
        {
            return;
        }

        // The event comes from the game manager, so attacks by every unit arrive here. Only
        // attacks made by this unit against a non-null defender are counted.
        if (e.Attacker != null && e.Attacker == unit && e.Defender != null)
        {
            var tick = e.Defender.GetComponentInChildren<KineticStressTick>();
            if (tick == null)
            {
                tick = (KineticStressTick)tickManager.addStatus(e.Defender, "kineticstresstick");
            }

            tick.addStack(1);
            used = true;
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.VANGUARD;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
