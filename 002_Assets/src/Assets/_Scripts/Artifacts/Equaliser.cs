/*
 * When the artifact's unit has its armor attacked, the attacking unit gets one more stack of
 * shield disabled and the disable-shield sound plays. It is subscribed to the unit's ArmorAttacked
 * event, whose arguments must be AttackEventArgs for the cast.
 */
using System;
using TbsFramework.Units;

public class Equaliser : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        this.unit.ArmorAttacked += this.OnArmorAttacked;
    }

    private void OnDestroy()
    {
        if (this.unit != null)
            this.unit.ArmorAttacked -= this.OnArmorAttacked;
    }

    public void OnArmorAttacked(object sender, EventArgs e)
    {
        if (!this.isActive())
            return;
        this.logger.Info("Armor attacked, disabling attacker shield");
        AttackEventArgs attackEventArgs = (AttackEventArgs) e;
        if (attackEventArgs.Attacker == null)
            return;
        // An existing shield-disabled tick on the attacker is reused, so repeated hits add stacks
        // to one status.
        ShieldDisabledTick shieldDisabledTick = attackEventArgs.Attacker.gameObject
            .GetComponentInChildren<ShieldDisabledTick>();
        SoundEffectManager.instance.disableShield();
        if (shieldDisabledTick == null)
            shieldDisabledTick =
                (ShieldDisabledTick) this.tickManager.addStatus(attackEventArgs.Attacker, "shielddisabledtick");
        shieldDisabledTick.addStack(1);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.INDUSTRIALS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
