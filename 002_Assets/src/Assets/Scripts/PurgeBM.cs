/*
 * Each time the card manager reports a removed card in the card store or a random encounter, it
 * rolls a die from 1 to 6. It adds the die to the dice pool, flashes, and shows an alert with the
 * rolled value.
 */
using UnityEngine;

public class PurgeBM : BattleModifierBase
{
    public override void Initialize()
    {
        ReferenceManager.instance.cardManager.CardRemoved += OnCardRemoved;
    }
    
    public void OnCardRemoved(object sender, System.EventArgs e)
    {
        var dm = ReferenceManager.instance.diceManager;
        // Next has an exclusive upper bound, so the 7 yields values from 1 to 6.
        var i = RandomManager.instance.gmRandom.Next(1, 7);
        var d = dm.createDice(i);
        dm.addDice(d);
        blink();
        PixelCrushers.DialogueSystem.DialogueManager.ShowAlert(LocalHelper.GetValueForKeyInSector("dice") +": "+d.value.ToString());
    }

    public override bool conditionMet()
    {
        return navigationManager.currentScene == NavigationManager.SceneEnums.CardStore || 
               navigationManager.currentScene == NavigationManager.SceneEnums.RandomEncounter;
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }
}
