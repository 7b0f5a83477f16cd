/*
 * A laser attack whose damage scales with the actor's deployed attack drones. Playing it turns the
 * actor toward the target. When turning ends, fireAction pays heat, sends every drone into
 * fizzle-out mode, strips all drone stacks and deals per-drone damage before firing the laser
 * visual. The card is only playable while the actor has an attack drone status.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class OffloadProtocol : Card
{
    public GameObject laserPrefab;

    public override void Start()
    {
        base.Start();

        attackType = AttackType.LASER;
    }

    public void fireAction(object sender, System.EventArgs e)
    {
        addHeatCost();

        // Stays 0 when there is no drone status, so the hit then deals zero damage.
        int dronesFired = 0;
        // Cancel attackdrone
        var tick = targeting.actorUnit.gameObject.GetComponentInChildren<AttackDroneTick>();
        if(tick != null){
            SoundEffectManager.instance.dronesActivated();

            foreach (var inst in tick.droneInsts){
                if (inst != null) {
                    inst.GetComponent<DroneBaseController>().fizzleOutMode = true;
                }
                }

                // The stack count is read before removeStack clears it; with 3 drones and a
                // getAttackDamage() of 2, the target takes 6.
                dronesFired = tick.stack;
            tick.removeStack(tick.stack);
        }

        // Damage is applied here directly rather than through applyDamage, which does nothing.
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage() * dronesFired, this, AttackType.LASER);
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit);
    }

    public override void cardAction()
    {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        base.cardAction();
    }

    public override void applyDamage(object sender, System.EventArgs e)
    { 
    }

    public override bool ConditionMet(){
        if (targeting.actorUnit == null) return false;
        // Check if drones are out
        var tick = targeting.actorUnit.gameObject.GetComponentInChildren<AttackDroneTick>();
        if(tick != null){
            return true;
        }

        return false;
    }

    /// <summary>
    /// The preview mirrors fireAction: drone stacks times getAttackDamage(). It reads the drone
    /// status from targeting.actorUnit rather than from the actorUnit argument.
    /// </summary>
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit){
        // Check if drones are out
        var tick = targeting.actorUnit.gameObject.GetComponentInChildren<AttackDroneTick>();
        var attackStack = 0;
        if(tick != null){
            attackStack = tick.stack;
        }

        return getAttackDamage() * attackStack;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        heatCost -= 1;
        attackDamage += 1;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.EXPEDITIONARIES;
    }
}
