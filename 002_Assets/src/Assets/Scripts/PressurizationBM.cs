/*
 * Active in the card store. setCardRemovalToZero returns false, and cardRemovalModifier returns 50
 * whatever cost is passed, flashing 1.2 seconds later.
 */
using UnityEngine;

public class PressurizationBM : BattleModifierBase, CardRemovalModifier
{
    public override void Initialize()
    {
    }
    public bool setCardRemovalToZero()
    {
        return false;
    }

    public override bool conditionMet()
    {
        return navigationManager.currentScene == NavigationManager.SceneEnums.CardStore;
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }

    public int cardRemovalModifier(int cost)
    {
        this.Invoke("blink",1.2f);
        return 50;
    }
}
