/*
 * The first time the artifact's unit attacks another unit, it puts one stack of engine lock on the
 * defender, adding the tick status if the defender has none. It listens to gameManager's
 * UnitDefended event, and the used flag limits the effect to once.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class BoosterEngine : ArtifactBase
{
    /// <summary>
    /// Set after the first hit; nothing here resets it, so both the effect and CanTrigger stop for
    /// the rest of this artifact's life.
    /// </summary>
    bool used = false;

    public override void Initialize()
    {
        base.Initialize();
        this.gameManager.UnitDefended += this.UnitOnUnitAttacked;
    }

    private void OnDestroy()
    {
        if (this.gameManager != null)
            this.gameManager.UnitDefended -= this.UnitOnUnitAttacked;
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (!this.isActive() || used)
            return false;
        if (targeting.actorUnit != this.unit)
            return false;
        if (targeting.card != null && targeting.card.getCardType() == Card.CardType.ATTACK)
            return true;
        return false;
    }

    private void UnitOnUnitAttacked(object sender, AttackEventArgs e)
    {
        if (!this.isActive())
            return;
        if (this.used)
            return;
        if (e.Attacker != null && e.Attacker == this.unit && (e.Defender != null && e.Defender != this.unit))
        {
            // An existing engine lock tick on the defender is reused, so repeated effects add
            // stacks instead of adding a second status.
            EngineLockTick engineTick = e.Defender.gameObject.GetComponentInChildren<EngineLockTick>();
            if (engineTick == null)
                engineTick = (EngineLockTick)this.tickManager.addStatus(e.Defender, "enginelocktick");
            engineTick.addStack(1);
            this.used = true;
        }
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
