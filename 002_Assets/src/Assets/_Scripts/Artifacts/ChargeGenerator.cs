/*
 * When the artifact's unit loses its shield, it marks a pending effect, and at the start of the
 * next player turn it adds three stacks of charge to the unit and clears the mark. Initialize
 * subscribes to the unit's ShieldDestroyed and the cell grid's PlayerTurnStarted events, and
 * OnDestroy removes both.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class ChargeGenerator : ArtifactBase
{
    /// <summary>
    /// Carries the shield loss over to the next player turn; several shield losses before then
    /// still give only one set of stacks.
    /// </summary>
    public bool applyEffect = false;

    public override void Initialize()
    {
        base.Initialize();
        unit.ShieldDestroyed += onShieldDestroyed;
        gameManager.cellGridManager.PlayerTurnStarted += turnStarted;
    }

    private void OnDestroy()
    {
        if (unit != null) unit.ShieldDestroyed -= onShieldDestroyed;
        if (gameManager != null && gameManager.cellGridManager != null) gameManager.cellGridManager.PlayerTurnStarted -= turnStarted;
    }

    public void onShieldDestroyed(object sender, EventArgs e)
    {
        if (!this.isActive())
            return;
        this.logger.Info("Shield destroyed adding charge next turn");
        this.applyEffect = true;
    }

    public void turnStarted(object sender, EventArgs e)
    {
        if (!this.isActive())
            return;
        if (this.unit == null)
            return;
        if (this.applyEffect && this.isActive())
        {
            ChargeTick chargeTick = this.unit.GetComponentInChildren<ChargeTick>();
            if (chargeTick == null)
                chargeTick = (ChargeTick) this.tickManager.addStatus(this.unit, "chargetick");
            // An existing charge tick is reused, so the three stacks add to what the unit already
            // has.
            chargeTick.addStack(3);
            this.popupName();
            this.applyEffect = false;
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }
    
    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
