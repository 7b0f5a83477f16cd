/*
 * Caps the unit's card range at 2 and adds 2 damage to its cards that deal nonzero damage.
 */
using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;

//Proximity attack artifact, adds +2 damage and limits player's unit attack range to two
public class ProximityAttack : ArtifactBase, CardRangeModifierInterface, CardDamageModifierInterface
{
    private int addedDamage = 2;
    private int desiredRange = 2;
    public int rangeModifierInterface(int range, Unit actorUnit, Unit targetUnit, Card card)
    {
        if(!isActive()) return 0;
        if(actorUnit != unit) return 0;
        if(range <= desiredRange) return 0;

        // Returns the negative excess: a range of 5 gives -3, which leaves an effective range of
        // 2.
        return (-1 * (range - desiredRange));
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if(!isActive()) return 0;
        if(actorUnit != unit) return 0;
        // Cards that deal no damage get no bonus.
        if(damage == 0) return 0;
        return addedDamage;
    }
    
}
