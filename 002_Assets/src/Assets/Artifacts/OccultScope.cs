/*
 * Adds 2 damage when the artifact's unit attacks a unit whose EnrageBase component reports
 * enraged, and 0 otherwise. CanTrigger tests the same conditions on a Targeting object, so the two
 * checks need to stay in step.
 */
using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;

//Occult scope artifact, artifact that gives the player +2 damage to when attacking an enraged unit.
public class OccultScope : ArtifactBase, CardDamageModifierInterface
{
    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if(!isActive()) return 0;
        if(actorUnit != unit || actorUnit == null || targetUnit == null) return 0;
        if(targetUnit == null) return 0;

        // A target without an EnrageBase component is treated as not enraged.
        var enraged = targetUnit.GetComponent<EnrageBase>();
        if (enraged != null && enraged.enraged)
        {
            return 2;
        }
        return 0;
    }
    
    /// <summary>
    /// Reports whether the bonus would apply for this targeting, mirroring damageModifier but
    /// returning a bool.
    /// </summary>
    public override bool CanTrigger(Targeting targeting)
    {
        if(!isActive()) return false;
        if(targeting.actorUnit != unit || targeting.actorUnit == null || targeting.targetedUnit == null) return false;
        if(targeting.targetedUnit == null) return false;

        var enraged = targeting.targetedUnit.GetComponent<EnrageBase>();
        if (enraged != null && enraged.enraged)
        {
            return true;
        }
        return false;
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
