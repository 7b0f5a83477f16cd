/*
 * Laser attack card that puts an engine-lock status on its target and doubles damage if one is
 * already present. cardAction subscribes fireAction to UnitTurningComplete and turns the actor.
 * fireAction then pays heat, creates or stacks the EngineLockTick, calls DefendHandler directly
 * and only afterwards calls fireLaser, so damage is dealt inside fireAction and applyDamage is
 * empty. ConditionMet and GetAttackDamageDryRun use the same EngineLockTick test.
 */
using System;
using UnityEngine;
using TbsFramework.Units;

public class PinnedHit : Card
{
    public GameObject laserPrefab;
    public override void Start()
    {
        base.Start();

        if (!(gm == null))
        {
        }

        // The attack type is fixed at Start rather than on each hit.
        attackType = AttackType.LASER;
    }

    public override void cardAction()
    {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        base.cardAction();
    }

    public override void applyDamage(System.Object sender, System.EventArgs e)
    {
    }

    public override bool ConditionMet()
    {
        if (!targeting.isTargeting) return false;
        if (targeting.targetedUnit == null) return false;
        return targeting.targetedUnit.gameObject.GetComponentInChildren<EngineLockTick>() != null;
    }

    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit)
    {
        EngineLockTick enginelocktick = targeting.targetedUnit.gameObject.GetComponentInChildren<EngineLockTick>();

        int bonus = 1;
        if (enginelocktick != null)
        {
            bonus = 2;
        }

        return getAttackDamage(attackDamage * bonus);
    }

    public void fireAction(System.Object sender, System.EventArgs e)
    {
        addHeatCost();

        SoundEffectManager.instance.genericDebuff();

        EngineLockTick enginelocktick = targeting.targetedUnit.gameObject.GetComponentInChildren<EngineLockTick>();

        // The bonus comes from the tick present before this hit: a first hit creates the tick at
        // bonus 1, and a second hit finds it and uses attackDamage × 2.
        int bonus = 1;
        if (enginelocktick == null)
        {
            enginelocktick = (EngineLockTick)tickManager.addStatus(targeting.targetedUnit, "enginelocktick");
        }
        else
        {
            bonus = 2;
        }
        // Stacks are added in both branches, so a new tick also receives statusStacks.
        enginelocktick.addStack(statusStacks);

        // This DefendHandler overload also receives the card itself.
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(attackDamage * bonus), this, AttackType.LASER);

        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        fireLaser(targeting.actorUnit, laserPrefab, targeting.targetedUnit, false);
    }

    public override void upgradeCard()
    {
        base.upgradeCard();

        // After the upgrade, the card stays in hand after play.
        cardRemainsInHand = true;
    }

    public override CardType getCardType()
	{
		return CardType.ATTACK;
	}

	public override CardRarity getCardRarity()
	{
		return CardRarity.EPIC;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
