/*
 * Grants the artifact's unit a shield when the unit exits stealth.
 */
using System;

public class HiddenShield : ArtifactBase
{
    /// <summary>
    /// Static, so one base value is shared by every instance.
    /// </summary>
    private static int SHIELD_VALUE = 5;

    public override void Initialize()
    {
        base.Initialize();

        unit.UnitExitStealth += unitExitStealth;
    }

    void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitExitStealth -= unitExitStealth;
        }
    }
    
    public void unitExitStealth(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        logger.Info("Exiting stealth and replenishing shield");
        
        // The base of 5 passes through getShieldGain, so shield modifiers on the unit apply before
        // replenishing.
        var shieldValue = getShieldGain(SHIELD_VALUE, unit, unit);
        unit.replenishShield(shieldValue);
        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
