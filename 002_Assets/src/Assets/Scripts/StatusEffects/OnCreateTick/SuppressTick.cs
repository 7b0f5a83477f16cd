using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Suppressed: the unit deals a quarter less damage (rounded up) while the effect lasts,
/// one stack per turn of the unit. Cards read it as a damage modifier, enemy abilities as a defence modifier.
/// </summary>
public class SuppressTick : BaseStatusEffect, CardDamageModifierInterface, DefenseModifierInterface
{
    public float damageReduction = 0.25f;

    public override void Start()
    {
        base.Start();
    }

    private int reduction(int damage)
    {
        if (damage <= 0)
        {
            return 0;
        }
        return Mathf.CeilToInt(damage * damageReduction);
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card = null)
    {
        if (card == null || actorUnit == null || actorUnit != unit || stack <= 0)
        {
            return 0;
        }
        return -reduction(damage);
    }

    public int defenseModifier(int damage, Unit actorUnit, Unit targetUnit, AttackType attackType)
    {
        // player ships deal their damage through cards (above); this covers the enemies' abilities
        if (actorUnit == null || actorUnit != unit || unit.PlayerNumber == 0 || stack <= 0)
        {
            return 0;
        }
        return reduction(damage);
    }
}
