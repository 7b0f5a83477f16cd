/*
 * Battle-only boss modifier whose sole effect is answering true to shouldShowSpawningEnemies,
 * which switches the spawning-enemies display on.
 */
using UnityEngine;

public class ForesightBMBoss : BattleModifierBase,ShowSpawningEnemies
{
    public override void Initialize()
    {
        
    }
    
    public override bool conditionMet()
    {
        return NavigationManager.instance.IsBattleScene();
    }
    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
    
    #region showing enemy spawns
    
    
    public bool shouldShowSpawningEnemies()
    {
        return true;
    }
    
    #endregion
}
