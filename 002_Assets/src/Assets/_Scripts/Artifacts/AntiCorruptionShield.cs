/*
 * Gives the artifact's own unit one extra point of defense when it is the target of a SPAWN_PORTAL
 * attack, and adds nothing for any other attack, any other unit or while the artifact is inactive.
 */
using TbsFramework.Units;
using UnityEngine;

public class AntiCorruptionShield : ArtifactBase, DefenseModifierInterface
{
    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }

    public int defenseModifier(int damage, Unit actorUnit, Unit targetUnit, AttackType attackType)
    {
        if (!isActive()) return 0;
        if (attackType == AttackType.SPAWN_PORTAL && targetUnit != null && targetUnit==unit)
        {
            return 1;
        }

        return 0;
    }
}
