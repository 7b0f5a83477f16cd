using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modifies armor damage dealt by the unit
/// </summary>
public class MeltArmorTick : BaseStatusEffect, ArmorDamageModifierInterface
{
    public override void Start()
    {
        base.Start();
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns the full incoming value only when this unit attacks, and 0 for every other unit's
    /// attacks.
    /// </summary>
    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit)
    {
        //only applies to damage from unit
        if (actorUnit == this.unit){
            return damage;
        }
        return 0;
    }
}
