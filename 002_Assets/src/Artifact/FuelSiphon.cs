/*
 * Reacts to unit deaths once Initialize subscribes it, and OnDestroy unsubscribes. When the
 * artifact is active and its own unit kills a player-1 unit, that unit regains its current
 * movement points.
 */
using TbsFramework.Units;
using UnityEngine;

public class FuelSiphon : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();

        gameManager.OnUnitDestroyed += GameManagerOnOnUnitDestroyed;
    }

    void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnUnitDestroyed -= GameManagerOnOnUnitDestroyed;
        }
    }

    void GameManagerOnOnUnitDestroyed(object sender, AttackEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // Sender is the destroyed unit; the cast throws if it is not a Unit.
        if (((Unit) sender).PlayerNumber != 1)
        {
            return;
        }

        if (e.Attacker != unit)
        {
            return;
        }

        // Adds the remaining movement points again, so 3 becomes 6.
        unit.addMovementPoints(unit.getMovementPoints());
        popupName();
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
