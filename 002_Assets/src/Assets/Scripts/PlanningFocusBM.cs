/*
 * In battle, the energy modifier returns -1 and the card draw modifier returns 1, ignoring their
 * inputs. Each energy query schedules a flash after 1.2 seconds.
 */
using UnityEngine;

public class PlanningFocusBM : BattleModifierBase, PlayerNumberOfCardDrawInterface, PlayerEnergyModifierInterface
{
    public override void Initialize()
    {
    }

    public int playerEnergyModifier(int energyGain)
    {
        this.Invoke("blink",1.2f);
        return -1;
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public int numberOfCardsToDraw(int numCardsToDraw)
    {
        return 1;
    }
}
