/*
 * A plasma attack that turns the target's radioactive stacks into immediate damage. Each stack is
 * worth effectTimes damage; the stacks are then set to zero and the tick is run once. The actor
 * turns to the target and fires one plasma shot per muzzle, and applyDamage does the conversion
 * when a Canon hits. The dry run previews the same stack-based amount.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TerminalRadioactivity : Card
{
    public GameObject plasmaPrefab;
    public override void Start()
    {
        base.Start();
    }

    public void fireAction(System.Object sender,EventArgs e){
        
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Removes itself from the event, so the volley fires once per play.
        targeting.actorUnit.UnitTurningComplete -= fireAction;
        int counter = 0;
        foreach(GameObject muzzle in targeting.actorUnit.muzzles){
            // Only the call for the first muzzle passes true.
            if(counter == 0){
                this.firePlasma(targeting.actorUnit, plasmaPrefab, true, targeting.targetedUnit);
            }else{
                this.firePlasma(targeting.actorUnit, plasmaPrefab, false, targeting.targetedUnit);    
            }
            counter++;
        }
    }

    public override void applyDamage(System.Object sender,EventArgs e){
        Canon canon = (Canon) sender;
        RadioactiveTick rtick = targeting.targetedUnit.gameObject.GetComponentInChildren<RadioactiveTick>();
        if(rtick != null){
            // For example, 4 stacks with an effectTimes of 3 give 12 damage.
            int dotDamage = rtick.getStack()*effectTimes;
            // The stacks are cleared before tick() runs, so that tick sees zero stacks.
            rtick.setStack(0);
            rtick.tick();
            canon.targetUnit.DefendHandler(targeting.actorUnit, dotDamage, TbsFramework.Units.AttackType.PLASMA, false);
            attackType = AttackType.PLASMA;
            // Both branches report the firing, so the actor counts as having fired plasma even
            // when the target has no radioactivity.
            targeting.actorUnit.unitFiredThisTurn(this.targeting.actorUnit, TbsFramework.Units.AttackType.PLASMA,false, this);
        }else{
            targeting.actorUnit.unitFiredThisTurn(this.targeting.actorUnit, TbsFramework.Units.AttackType.PLASMA,false, this);
            attackType = AttackType.PLASMA;
        }
    } 

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        RadioactiveTick rtick = targetUnit.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (rtick != null)
        {
            int dotDamage = rtick.getStack() * effectTimes;
            // The stack product is passed through getAttackDamage for the preview.
            return getAttackDamage(dotDamage);
        }
        else
        {
            // With no radioactive status, the preview shows 0 damage.
            return 0;
        }
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        // Subscribes before the turn animation starts, so fireAction is already registered when
        // the turn completes.
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds one damage per stack; at 4 stacks, going from 3 to 4 raises the hit from
        // 12 to 16.
        effectTimes++;
    }

    public override Card.CardType getCardType()
    {
        return Card.CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return Card.CardRarity.RARE;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.DOMINION;
    }
}
