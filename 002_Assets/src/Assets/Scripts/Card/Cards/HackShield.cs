/*
 * Tech card that disables the targeted unit's shield. It plays a sound, spawns the hack effect at
 * the target and adds one stack of ShieldDisabledTick, creating the tick through tickManager when
 * the target has none. Upgrading lowers the energy cost by 1.
 */
using TbsFramework.Units;
using UnityEngine;

public class HackShield : Card
{
	public GameObject hackShieldEffect;

	public override void Start()
	{
		base.Start();
	}

    public override void cardAction() {
        SoundEffectManager.instance.disableShield();
        base.cardAction();
        GameObject hackShield = Instantiate(hackShieldEffect, targeting.targetedUnit.transform.position, Quaternion.identity);
        Nuke hackShieldNuke = hackShield.GetComponent<Nuke>();
        ShieldDisabledTick tick = targeting.targetedUnit.gameObject.GetComponentInChildren<ShieldDisabledTick>();
        if (tick == null)
        {
            tick = (ShieldDisabledTick)tickManager.addStatus(targeting.targetedUnit, "shielddisabledtick");
        }

        // Each play adds exactly one stack, regardless of upgrades.
        tick.addStack(1);
    }
    
    public override void upgradeCard() {         
		    base.upgradeCard();
            energyCost--;
	}

	public override CardType getCardType() {         return CardType.TECH;     }

	public override CardRarity getCardRarity() {         return CardRarity.RARE;     }

	public override CardFaction GetCardFaction() {         return CardFaction.INDUSTRIALS;     }
}
