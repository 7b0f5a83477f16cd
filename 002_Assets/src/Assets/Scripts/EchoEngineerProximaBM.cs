/*
 * Defines a battle modifier that reports Common rarity and does no work when initialized.
 */
using TbsFramework.Units;
using UnityEngine;
using Random = UnityEngine.Random;

public class EchoEngineerProximaBM : BattleModifierBase
{
    public override void Initialize()
    {
        
    }
    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
