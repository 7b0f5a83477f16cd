/// <summary>
/// Battle modifier that trades card draw for energy. It contributes -1 to the draw count, blinking
/// 1.2 seconds later, and a flat +2 to energy gain, whatever the incoming values.
/// </summary>
public class ConsumptionBM : BattleModifierBase,  PlayerNumberOfCardDrawInterface, PlayerEnergyModifierInterface
{
    public override void Initialize()
    {
        
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }

    public int numberOfCardsToDraw(int numCardsToDraw)
    {
        Invoke("blink",1.2f);
        return -1;
    }

    public override bool conditionMet()
    {
        return NavigationManager.instance.IsBattleScene();
    }

    public int playerEnergyModifier(int energyGain)
    {
        return 2;
    }
    
    
}
