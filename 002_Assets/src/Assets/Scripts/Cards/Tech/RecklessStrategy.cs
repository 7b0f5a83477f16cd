using System;
using TbsFramework.Cells;

public class RecklessStrategy : Card {
    public override void Start() {
        base.Start();
    }

  
    public override void cardAction() {
        base.cardAction();
        
        addHeatCost();
        
        SoundEffectManager.instance.genericBuff();
        SoundEffectManager.instance.genericDebuff();
       
        // Reuse the Lock-On status the target already has so the stacks add up on one component.
        // Only create a new status when there is none.
        LockOnTick lockOnTick = targeting.targetedUnit.gameObject.GetComponentInChildren<LockOnTick>();

        if (lockOnTick == null) {
            lockOnTick = (LockOnTick) tickManager.addStatus(targeting.targetedUnit, "lockontick");
        }
        
        lockOnTick.addStack(statusStacks);
        // The energy gain is a flat 2. Only the draw count (effectTimes) grows when the card is
        // upgraded.
        gm.addEnergy(2);
        gm.drawFromDeckToHand(effectTimes);
    }


    public override void applyDamage(object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++; //You could argue that "Draw 3 -> Draw 4" is the stronger upgrade than "Inflict 3 Lock-On -> Inflict 4 Lock-On" because then you still have the 1 energy left to play your upgraded card (if you play all 3 "Lock-On" cards). 
        
    }


    public override CardType getCardType() {
        return CardType.TECH;
    }

    public override CardRarity getCardRarity() {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction() {
        return CardFaction.VANGUARD;
    }
}
