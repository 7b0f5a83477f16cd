/*
 * A missile whose damage equals the shield damage the player's ships have taken since the last
 * player turn ended. Start subscribes to the turn-end event and to ShieldAttacked on each player
 * ship present at that moment. shieldAttacked adds each hit to attackDamage and refreshes the
 * shown stats, and PlayerTurnEnded resets the total to zero.
 */
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;


public class CounterAttack : Card
{
    public GameObject missilePrefab;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // Without a game manager, no events are hooked and attackDamage keeps its initial value.
        if (gm == null) return;
        gm.cellGridManager.PlayerTurnEnded += PlayerTurnEnded;
        foreach(Unit unit in gm.cellGridManager.GetPlayerShipUnitsWithPayload())
        {
            unit.ShieldAttacked += shieldAttacked;
        }
    }

    public void PlayerTurnEnded(object sender, System.EventArgs e)
    {
        attackDamage = 0; // Zero damaged counter every turn
    }

    public void shieldAttacked(object sender, AttackEventArgs  e)
    {
        // For example, shield hits of 3 and 4 within one turn give attackDamage 7.
        attackDamage += e.Damage;
        setModifiedStats(gm.shipSelectionManager.currentShip);
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
        fireMissile(targeting.actorUnit, missilePrefab, null, false);
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        targeting.targetedUnit.DefendHandler(targeting.actorUnit, getAttackDamage(), AttackType.MISSILE, false);
        attackType = AttackType.MISSILE;

    }

    public override void upgradeCard()
    {
        base.upgradeCard();
        effectTimes++;
    }

    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.RARE;
    }
    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.INDUSTRIALS;
    }
}
