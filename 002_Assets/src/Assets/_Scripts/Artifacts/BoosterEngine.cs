using System;
using TbsFramework.Units;
using UnityEngine;

public class BoosterEngine : ArtifactBase
{
    bool used = false;

    public override void Initialize()
    {
        base.Initialize();
        this.gameManager.UnitDefended += this.UnitOnUnitAttacked;
    }

    private void OnDestroy()
    {
        if ((UnityEngine.Object) this.gameManager != (UnityEngine.Object) null)
            this.gameManager.UnitDefended -= this.UnitOnUnitAttacked;
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (!this.isActive() || used)
            return false;
        if ((UnityEngine.Object)targeting.actorUnit != (UnityEngine.Object)this.unit)
            return false;
        if ((UnityEngine.Object)targeting.card != (UnityEngine.Object)null && targeting.card.getCardType() == Card.CardType.ATTACK)
            return true;
        return false;
    }

    private void UnitOnUnitAttacked(object sender, AttackEventArgs e)
    {
        if (!this.isActive())
            return;
        if (this.used)
            return;
        if ((UnityEngine.Object)e.Attacker != (UnityEngine.Object)null && (UnityEngine.Object)e.Attacker == (UnityEngine.Object)this.unit && ((UnityEngine.Object)e.Defender != (UnityEngine.Object)null && (UnityEngine.Object)e.Defender != (UnityEngine.Object)this.unit))
        {
            EngineLockTick engineTick = e.Defender.gameObject.GetComponentInChildren<EngineLockTick>();
            if ((UnityEngine.Object)engineTick == (UnityEngine.Object)null)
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
