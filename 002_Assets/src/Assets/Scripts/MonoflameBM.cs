/*
 * In battle, weapon cards that are not board- or hex-targeted cost 1 heat, and every other card
 * keeps its own heat cost. Every unit's cooldown value is 0, and blink is overridden empty so the
 * modifier never flashes.
 */
using UnityEngine;

public class MonoflameBM : BattleModifierBase, CardHeatModifierOverrideInterface, UnitCooldownModifierOverrideInterface
{
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }
    public int heatCost(Card card)
    {
        // Outside battle the card's own heat cost passes through.
        if(!NavigationManager.instance.IsBattleScene())
            return card.heatCost;

        if (card.targeting != null && card.targeting.getTargetingType() == Targeting.TargetingType.board)
            return card.heatCost;
        if (card.targeting != null && card.targeting.getTargetingType() == Targeting.TargetingType.hex)
            return card.heatCost;
        if (card.getCardType() != Card.CardType.Weapon)
        {
            return card.heatCost;
        }
        return 1;
    }

    public int cooldownValue(TbsFramework.Units.Unit unit)
    {
        return 0;
    }

    public override void blink()
    {
    }
}
