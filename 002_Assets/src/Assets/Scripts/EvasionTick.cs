/*
 * Gives its unit a flat defense modifier of 2 against every attack type and ticks down through the
 * base turn handling.
 */
using TbsFramework.Layouts;
using TbsFramework.Units;

public class EvasionTick : BaseStatusEffect, DefenseModifierInterface
{
    public override void Start()
    {
        base.Start();
    
    }
    
    public int defenseModifier(int damage, Unit actorUnit, Unit targetUnit, AttackType attackType)
    { 
        if (unit != targetUnit)
        {
            return 0;
        }
        return 2;
    }

}
