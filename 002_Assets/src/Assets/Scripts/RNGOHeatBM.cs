/*
 * On every card draw in battle, applies a temporary heat cost change of 0 to 3 to each eligible
 * hand card. The change is rerolled for the whole hand each time.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using Random = UnityEngine.Random;

public class RNGOHeatBM : BattleModifierBase
{
    public override void Initialize()
    {
        gm.OnCardDrawn += CardDrawn;
    }

    public void CardDrawn(object sender, System.EventArgs e)
    {
        blink();
        var c = (Card)sender;
        foreach (var cc in gm.cardManager.cardsInHand)
        {
            if(cc.IsStatusOrCurseOrRitual())
                continue;
            if (cc.targeting != null && cc.targeting.getTargetingType() == Targeting.TargetingType.board)
                continue;
            if (cc.targeting != null && cc.targeting.getTargetingType() == Targeting.TargetingType.hex)
                continue;
            // Skips statuses, curses, rituals and board- or hex-targeted cards. Non-weapon cards
            // are skipped only when they have targeting, so a card with no targeting gets a roll
            // whatever its type.
            if (cc.targeting != null && cc.getCardType() != Card.CardType.Weapon)
                continue;
            var r = RandomManager.instance.battleRandom.Next(0, 4);
            cc.changeHeatCostTemp(r);
        }
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
