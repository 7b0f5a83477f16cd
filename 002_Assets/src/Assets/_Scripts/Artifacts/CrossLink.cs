/*
 * Adds damage to attacks by the artifact's unit based on how many artifacts its ship carries: one
 * per artifact, less one, so three artifacts add 1 * 3 - 1 = 2. The bool cast uses Unity's check
 * that the unit still exists.
 */
using TbsFramework.Units;
using UnityEngine;

public class CrossLink : ArtifactBase, CardDamageModifierInterface
{
    private int addedDamage = 1;

    public int damageModifier(int damage, TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit, Card card)
    {
        if (!isActive()) return 0;
        if (actorUnit != this.unit)
            return 0;
        if ((bool) this.unit)
        {
            var artifacts = ((BaseUnit) this.unit).shipDetails.artifacts.Count;
            logger.Info("Adding damage:" + (addedDamage * artifacts).ToString());
            return addedDamage * artifacts - 1;
        }

        return 0;
    }
}
