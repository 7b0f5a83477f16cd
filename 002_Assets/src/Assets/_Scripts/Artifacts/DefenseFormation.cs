/*
 * Whenever the artifact's unit has its armor attacked, it refills the unit's shield by the missing
 * amount plus any shield modifiers and shows the artifact name. For example, a max shield of 10
 * and a current shield of 4 give a gain of 6 before modifiers.
 */
using System;
using TbsFramework.Units;

public class DefenseFormation : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        this.unit.ArmorAttacked += this.ArmorAttacked;
    }

    private void OnDestroy()
    {
        if (this.unit != null)
            this.unit.ArmorAttacked -= this.ArmorAttacked;
    }

    private void ArmorAttacked(object sender, EventArgs e)
    {
        if (!this.isActive())
            return;
        int num1 = this.unit.maxShield - this.unit.currentShield;
        this.logger.Info("Armor attacked, replenish shield by " + num1.ToString());
        int shieldGain = this.getShieldGain(num1, this.unit, this.unit);
        this.unit.replenishShield(shieldGain);
        this.popupName();
    }
}
