/*
 * A cannon attack that turns the actor toward the target and fires once the turn finishes.
 * cardAction subscribes fireAction to the actor's turning-complete event before starting the
 * look-at animation. fireAction pays the heat, unsubscribes itself and fires one shell per muzzle.
 * Each hit deals double base damage if the target was knocked back this turn.
 */
using TbsFramework.Cells;
using UnityEngine;

public class MomentumBlast : Card
{
    public GameObject canonPrefab;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        base.cardAction();
    }

    public void fireAction(object sender, System.EventArgs e){
        addHeatCost();

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        int count = 0;
        foreach (GameObject muzzle in targeting.actorUnit.muzzles)
        {
            // Only the first muzzle's shot passes true to fireCanon; the rest pass false.
            if (count == 0)
            {
                fireCanon(targeting.actorUnit, canonPrefab, true, targeting.targetedUnit);
            }
            else
            {
                fireCanon(targeting.actorUnit, canonPrefab, false, targeting.targetedUnit);
            }
            count++;
        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        Canon canon = (Canon) sender;

        // The multiplier applies before getAttackDamage: attackDamage 4 on a knocked-back target
        // becomes getAttackDamage(8), and the result is clamped so damage never drops below 0.
        var multiple = 1;
        if(targeting.targetedUnit != null && targeting.targetedUnit.knockedBackThisTurn){
            multiple = 2;
        }

        var damage = Mathf.Max(getAttackDamage(attackDamage * multiple), 0);

        canon.targetUnit.DefendHandler(targeting.actorUnit, damage, AttackType.CANON);
        attackType = AttackType.CANON;
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        attackDamage += 2;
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
        return CardFaction.VANGUARD;
    }
}
