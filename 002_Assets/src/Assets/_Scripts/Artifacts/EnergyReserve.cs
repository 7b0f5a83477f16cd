/*
 * At the player's end of turn, if the artifact's unit did not attack that turn, adds an
 * energy-gain tick status giving 1 energy and shows the artifact name. It is driven by
 * EndTurnManager's player end-of-turn artifact event.
 */
using System;
using UnityEngine;

public class EnergyReserve : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect += this.turnEnded;
    }

    private void OnDestroy()
    {
        EndTurnManager endTurnManager = ReferenceManager.instance.endturnManager;
        if (endTurnManager != null)
            endTurnManager.OnActivatePlayerEndOfTurnArtifactEffect -= this.turnEnded;
    }

    public void turnEnded(object sender, EventArgs e)
    {
        // Returns before logging when the unit attacked or the artifact is inactive.
        if (this.unit.attackedThisTurn || !this.isActive())
            return;
        this.logger.Info("Unit didn't attack, adding energy");
        ((EnergyGainTick) this.tickManager.addStatus(null, "energygaintick")).energyGain = 1;
        this.popupName();
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
