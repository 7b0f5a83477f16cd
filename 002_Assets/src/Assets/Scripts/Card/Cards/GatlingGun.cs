/*
 * Cannon attack that spends all of the player's energy as shots, fired one at a time in a
 * coroutine. cardAction sets effectTimes to the current energy, deducts it and waits for the actor
 * to turn. onTurningComplete then starts fireAction, which fires up to effectTimes shots, waiting
 * for each bullet to finish. If the target's armor reaches zero and another enemy is in range, it
 * picks one at random and turns again, restarting with the full effectTimes. Otherwise it stops
 * the spin sound, re-enables card interaction and resets the counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Units;
using System;

public class GatlingGun : Card {
    public GameObject canonPrefab;
    /// <summary>
    /// This flag makes heat apply once per play even though fireAction runs again for each
    /// retarget. It is reset to true when the sequence ends.
    /// </summary>
    private bool applyHeat = true;
    /// <summary>
    /// Counts shots across retargets within one play. Twenty or more trigger an achievement at the
    /// end, and then it returns to 0.
    /// </summary>
    public int shotCounter = 0;

    public IEnumerator fireAction() {
        if (applyHeat) {
            applyHeat = false;
            this.addHeatCost();
        }

        
        targeting.actorUnit.MarkAsAttacking(targeting.targetedUnit);

        for (int i = 0; i < effectTimes; i++) {
            Canon canon = this.fireCanon(targeting.actorUnit,canonPrefab, true, targeting.targetedUnit, false, true);
            shotCounter++;

            SoundEffectManager.instance.gatlingSound();
            
            yield return new WaitForSeconds(0.2f);
            
            // Yielding a plain value waits one frame, so this polls until the bullet stops
            // travelling.
            while (canon != null && canon.bulletTraveling) {
                yield return 5;
            }

            // Firing stops early when the target is out of armor or the actor is gone or disabled
            // for this combat.
            if (targeting.targetedUnit.currentArmor <= 0 || targeting.actorUnit == null || targeting.actorUnit.disabledThisCombat) {
                break;
            }
        }

        if (targeting.targetedUnit.currentArmor <= 0 && targeting.actorUnit != null && !targeting.actorUnit.disabledThisCombat) {
            List<TbsFramework.Units.Unit> possibleUnits = cellGrid.GetPlayerEnemyUnitsExcludeTails();
            List<BaseUnit> finalUnits = new List<BaseUnit>();
            if (possibleUnits.Count > 0) {
                foreach (var item in possibleUnits)
                {
                    if (targeting.cellInRange(item.Cell)) {
                        finalUnits.Add((BaseUnit)item);
                    }
                }
            }
            
            if (finalUnits.Count > 0) {   
                // The new target is drawn from the battle random generator.
                targeting.targetedUnit = finalUnits[RandomManager.instance.battleRandom.Next(0, finalUnits.Count-1)];
                targeting.actorUnit.UnitTurningComplete += onTurningComplete;
                targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);
            } else {
                SoundEffectManager.instance.gatlingSpinStop();
                this.applyHeat = true;
                gm.enableCardInteractability();
                if (shotCounter >= 20) {
                    ReferenceManager.instance.achievementManager.TriggerRatatata();
                }
                shotCounter = 0;
            }
        } else {
            SoundEffectManager.instance.gatlingSpinStop();
            this.applyHeat = true;
            gm.enableCardInteractability();
            if (shotCounter >= 20)
            {
                ReferenceManager.instance.achievementManager.TriggerRatatata();
            }
            shotCounter = 0;
        }

    }

    public void onTurningComplete(object sender, System.EventArgs e) {
        targeting.actorUnit.UnitTurningComplete -= onTurningComplete;
        StartCoroutine(this.fireAction());
    }

    public override void applyDamage(object sender, System.EventArgs e) {         
        ((Canon)sender).targetUnit.DefendHandler(targeting.actorUnit, this.getAttackDamage(), AttackType.CANON);
	    attackType = AttackType.CANON;
    }

    public override void cardAction() {
        effectTimes = gm.playerCurrentEnergy;
        SoundEffectManager.instance.gatlingSpinStart();
        targeting.actorUnit.UnitTurningComplete += onTurningComplete;
        targeting.actorUnit.lookAtTargetAnimation(targeting.targetedUnit.gameObject);

        gm.deductEnergy(effectTimes);

        base.cardAction();
    }

    /// <summary>
    /// Projects per-shot damage times current energy; for example, 3 damage with 4 energy shows 12.
    /// </summary>
    public override int GetAttackDamageDryRun(Unit actorUnit, Unit targetUnit) {
        int shots = this.gm.playerCurrentEnergy;
        return this.getAttackDamage()*shots;
    }

    public override void upgradeCard() {         
            base.upgradeCard();
            attackDamage+=1;
    }

    public override CardType getCardType() {         return CardType.ATTACK;     }

    public override CardRarity getCardRarity() {         return CardRarity.EPIC;     }

    public override CardFaction GetCardFaction() {         return CardFaction.CANNON_WARRIORS;     }
}
