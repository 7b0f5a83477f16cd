/*
 * In battle, contributes +1 to the player's energy gain and blinks the slot 1.2 seconds after each
 * query.
 */
using UnityEngine;

public class EnergyStoneBM : BattleModifierBase, PlayerEnergyModifierInterface
{
    public override void Initialize()
    {
        
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public int playerEnergyModifier(int energyGain)
    {
        Invoke("blink",1.2f);
        return 1;
    }
}
