/*
 * Each time the artifact's unit is attacked as the defender, removes one heat from it and shows
 * the artifact name, through the unit's UnitAttacked event.
 */
using System;
using TbsFramework.Units;

public class EmergencyVent : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        this.unit.UnitAttacked += this.unitAttacked;
    }

    private void OnDestroy()
    {
        if (this.unit != null)
            this.unit.UnitAttacked -= this.unitAttacked;
    }

    /// <summary>
    /// Virtual so a subclass can change the reaction to the attack.
    /// </summary>
    public virtual void unitAttacked(object sender, AttackEventArgs e)
    {
        if (!this.isActive())
            return;
        if (this.unit != e.Defender)
            return;
        this.logger.Info("Unit attacked, cooling by one");
        ((BaseUnit) this.unit).removeHeat(1);
        this.popupName();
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
