/*
 * Changes aggro for a slime. While its explode attack holds a possessed unit, that unit is the
 * only aggroed unit and the only target, and taunts are ignored. Otherwise the base Aggro
 * behaviour runs.
 */
using System.Collections.Generic;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using TbsFramework.Cells;

public class SlimeAggro : Aggro
{
    public SlimeExplodeAttackAbility slimeAttack;

    public override List<Unit> getAggroedUnit()
    {
        if (slimeAttack.possesed != null)
        {
            return new List<Unit>(){slimeAttack.possesed};
        }
        
        
        return base.getAggroedUnit();
    }

    public override Unit selectNewTarget(List<Unit> excludeUnits = null, Unit pUnit = null, Cell pCell=null)
    {
        if (slimeAttack.possesed != null)
        {
            return slimeAttack.possesed;
        }
        return base.selectNewTarget(excludeUnits, pUnit, pCell);
    }

    /// <summary>
    /// While a unit is possessed, the taunt returns before reaching the base class, so it is not
    /// recorded at all.
    /// </summary>
    public override void taunt(Unit aggroUnit, int tauntVal=10)
    {
        if (slimeAttack.possesed != null)
        {
            return;
        }
        base.taunt(aggroUnit, tauntVal);
    }
}
