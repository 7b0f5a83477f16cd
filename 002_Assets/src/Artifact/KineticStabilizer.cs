/*
 * Makes the artifact's unit immune to knockback as soon as the artifact is initialized, and shows
 * the artifact name whenever the unit is attacked while active.
 */
using TbsFramework.Units;

public class KineticStabilizer : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();

        // Set directly and not gated by isActive.
        unit.isImmuneToKnockBack = true;
        unit.UnitAttacked += UnitOnUnitAttacked;
    }

    void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitAttacked -= UnitOnUnitAttacked;
        }
    }

    void UnitOnUnitAttacked(object sender, AttackEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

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
