/*
 * Laser attack fired as several pulses. cardAction hooks fireAction to the actor's
 * UnitTurningComplete event and turns the actor toward the target. fireAction charges heat,
 * unhooks itself and starts delayedAttacks. That coroutine runs getEffectTimes() rounds, 0.2
 * seconds apart. Each round applies getAttackDamage to the target, records the shot, and draws one
 * beam and plays one sound per muzzle. Card interaction is re-enabled after the last round. The
 * post-shield and post-armor hooks pass the remaining damage through unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PulseLaser : Card, DamageInterface
{


    public GameObject laserPrefab;
   

    public override void Start()
    {
        base.Start();
    }

    public override int postShieldDamage(TbsFramework.Units.Unit unit, int shieldDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }

    public override int postArmorDamage(TbsFramework.Units.Unit unit, int armorDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }

    IEnumerator delayedAttacks(float time)
    {
        for (int i = 0; i < getEffectTimes(); i++)
        {
            yield return new WaitForSeconds(time);

            targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);

            // Damage is applied once per pulse, not once per muzzle; the muzzle loop below only
            // adds visuals and sound.
            targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), this, AttackType.LASER);

            targeting.actorUnit.unitFiredThisTurn(targeting.targetedUnit, AttackType.LASER, false, this);


            foreach (var item in targeting.actorUnit.muzzles)
            {
                var laser = Instantiate(laserPrefab, new Vector3(0,0,0), Quaternion.identity);
                LaserAnimation laserAnimation = laser.GetComponent<LaserAnimation>();
                laserAnimation.startObject = item;
                laserAnimation.endObject = targeting.targetedUnit.gameObject;
                laserAnimation.Fire(0.1f);

                SoundEffectManager.instance.pulseLaserSound();
            }
        }

        // Interaction comes back only after every pulse has fired.
        gm.enableCardInteractability();


    }

    public override int GetAttackDamageDryRun(TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit)
    {
        // Example: 3 damage per pulse over 4 pulses previews as 12.
        return getAttackDamage() * getEffectTimes();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        heatCost -= 2;

    }

    public void fireAction(object sender, System.EventArgs e)
    {
        addHeatCost();

        // Unhooking stops a later turn of the same unit from starting another volley.
        targeting.actorUnit.UnitTurningComplete -= fireAction;

        StartCoroutine(delayedAttacks(0.2f));
    }

    public override void cardAction()
    {
        targeting.actorUnit.UnitTurningComplete += fireAction;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        base.cardAction();
       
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
        return CardFaction.STELLARIUM_UNION;
    }
}
