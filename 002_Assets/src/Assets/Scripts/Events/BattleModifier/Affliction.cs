/*
 * A battle modifier that adds one random curse card to the deck the first time a hand is dealt; it
 * applies only in battle scenes and has common rarity.
 */
using System;
using System.Collections.Generic;

public class AfflictionBM : BattleModifierBase
{
    public override void Initialize()
    {
        gm.OnHandDealt += HandDealt;
    }

    public void HandDealt(object sender, EventArgs e)
    {
        // Unsubscribing first means this runs once per subscription, not on every dealt hand.
        gm.OnHandDealt -= HandDealt;
        blink();
        var curse = gm.cardManager.CreateRandomCurseCard();
        gm.addCardsToDeck(new List<Card>{curse.GetComponent<Card>()}, true);
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override  ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
