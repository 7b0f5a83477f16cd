/*
 * Active in every scene. Cancels repair costs by returning the negated price, so a price of 30
 * gets a -30 modifier. canAddCredit answers false for every amount, and creditModifier adds
 * nothing.
 */
using UnityEngine;

public class CheapskateBM : BattleModifierBase, RepairCostModifier, CreditAdditionModifier
{
    public override void Initialize()
    {
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }


    public override bool conditionMet()
    {
        return true;
    }

    public int repairCostModifier(int price)
    {
        Invoke("blink",1.2f);
        return -price;
    }

    public bool canAddCredit(int credit)
    {
        return false;
    }

    public int creditModifier(int credit)
    {
        return 0;
    }
}
