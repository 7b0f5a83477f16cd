using DG.Tweening;
using UnityEngine;

//Radiant shield artifact, add shield points by the difference in heat of the player's unit when its heat cools down.
public class RadiantShield : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        ((BaseUnit) unit).UnitHeatCooledDown += OnUnitHeatCooledDown;
    }

    private void OnDestroy()
    {
        if(unit != null)
            ((BaseUnit) unit).UnitHeatCooledDown -= OnUnitHeatCooledDown;
    }
    private void OnUnitHeatCooledDown(object sender, HeatEventArgs e)
    {
        if(isActive())
        {
            if(unit == null)return;
            // Shield equals the size of the heat change: cooling from 7 to 3 gives 4 before
            // getShieldGain. No change gives nothing.
            var heatDiff = e.currentHeatValue - e.previousHeatValue;
            var heat = heatDiff;
            if (heatDiff < 0) heat = heatDiff * -1;
            logger.Info("Replenishing shield by heat lost: " + heat);
            if(heat != 0)
            {
                var gainShield = getShieldGain(heat, unit, unit);
                unit.replenishShield(gainShield);
                popupName();
            }
        }
    }
}
