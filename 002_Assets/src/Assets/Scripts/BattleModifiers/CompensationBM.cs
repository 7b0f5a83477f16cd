/*
 * The modifier works purely through shouldGiveReward. That query is true only in a battle scene
 * whose sector is a rift with a guaranteed artifact.
 */
using PixelCrushers.DialogueSystem;

public class CompensationBM : BattleModifierBase
{
    public override void Initialize()
    {
        
    }

    public bool shouldGiveReward()
    {

        var gm = ReferenceManager.instance.gameManager;
        return NavigationManager.instance.IsBattleScene() && gm.sectorData.mapPointType == WarmholeManager.MapPointType.Rift && gm.sectorData.artifactGuaranteed;
    }


    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
