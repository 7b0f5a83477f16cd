/*
 * Buff card that adds one BattleRageTick stack to the targeted unit, creating the status first if
 * the unit does not have it.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class BattleRage : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        SoundEffectManager.instance.genericBuff();
        BattleRageTick battleRage = targeting.targetedUnit.gameObject.GetComponentInChildren<BattleRageTick>();
        // An existing status is reused, so repeated plays add stacks to one component instead of
        // attaching another.
        if (battleRage == null)
        {
            battleRage = (BattleRageTick)tickManager.addStatus(targeting.targetedUnit, "battleragetick");
        }

        // Exactly one stack is added per play, whether the status was just created or already
        // present.
        battleRage.addStack(1);
        base.cardAction(); 
    }
    
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade lowers the energy cost by 1.
        this.energyCost-= 1;
    }

    public override CardType getCardType()
    {
        return Card.CardType.TECH;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.CANNON_WARRIORS;
    }
}
