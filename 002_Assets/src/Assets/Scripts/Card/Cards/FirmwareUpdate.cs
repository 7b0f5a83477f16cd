/*
 * Tech card that raises the damage of every mine unit on the grid by 2, or by 4 when there are at
 * least eight mines. ConditionMet reports that same threshold.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class FirmwareUpdate : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();
        int boostedDamage = 2;
        SoundEffectManager.instance.magnetizeMines();
        if (cellGrid.GetMineUnits().Count >= 8) {
            boostedDamage = 4;
        }
        // The loop iterates a ToArray copy of the mine list. For example, 8 mines each gain 4
        // damage, while 7 mines each gain 2.
        foreach (var item in cellGrid.GetMineUnits().ToArray()) {
            item.setDamage(item.getDamage() + boostedDamage);
        }
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        depleteCard = false;
    }

    public override bool ConditionMet()
    {
        return cellGrid.GetMineUnits().Count >= 8;
    }

    public override CardType getCardType()
    {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
