/*
 * An attack that fires automatically when drawn, not when played. One second after the draw, the
 * first payload ship zaps every enemy unit (tails excluded) within range. Each zap uses an
 * electricity beam and eldritch damage. It then removes effectTimes madness stacks from each
 * player ship. Playing the card only charges heat.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class UnstableDischarge : Card
{
    public GameObject electricityPrefab;
    public override void Start()
    {
        base.Start();
    }
    public override void cardAction()
    {

        
        base.cardAction();

        addHeatCost();
    }

    public override void onCardDrawn()
    {
        base.onCardDrawn();
        // Fire runs as a coroutine on this card, so the one-second delay doesn't block the draw.
        StartCoroutine(Fire());
    }

    IEnumerator Fire()
    {
        yield return new WaitForSeconds(1);
        List<Unit> payloadUnits = cellGrid.GetPayloadShip();
        // With no payload ship, nothing fires and no madness is removed.
        if (payloadUnits.Count != 0)
        {
            Unit payload = payloadUnits[0];
            bool firedAtEnemy = false;
            foreach (Unit enemies in gm.cellGridManager.GetPlayerEnemyUnitsExcludeTails())
            {
                // An enemy is hit when its range value from getRange is at least the hex distance
                // from the payload. For example, range 3 hits enemies 0 to 3 cells away.
                if (getRange((BaseUnit)enemies) >= payload.Cell.GetDistance(enemies.Cell))
                {
                    firedAtEnemy = true;
                    GameObject missileClone = Instantiate(electricityPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
                    LaserAnimation laser = missileClone.GetComponent<LaserAnimation>();
                    laser.startObject = payload.gameObject;
                    laser.endObject = enemies.gameObject;
                    laser.Fire(1);
                    // Damage is computed for the payload and this particular enemy, so it can
                    // differ between targets.
                    enemies.DefendHandler(payload, getAttackDamage((BaseUnit)payload, (BaseUnit)enemies), AttackType.ELDRITCH);
                    attackType = AttackType.ELDRITCH;
                }
            }
            // The discharge sound plays at most once per volley, and only if some enemy was hit.
            if (firedAtEnemy)
                SoundEffectManager.instance.unstableDischarge();

            foreach (Unit u in cellGrid.GetPlayerShipUnits())
            {
                MadnessTick tick = u.gameObject.GetComponentInChildren<MadnessTick>();
                if (tick != null)
                {
                    // Madness stacks are removed only from ships that already have a MadnessTick.
                    tick.removeStack(effectTimes);

                }
            }
        }
    }
    public override void applyDamage(object sender, System.EventArgs e)
    {

    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Each upgrade adds 2 to attack damage.
        attackDamage = attackDamage + 2;
    }

    public override CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.COUNTER_HORROR;
    }
}
