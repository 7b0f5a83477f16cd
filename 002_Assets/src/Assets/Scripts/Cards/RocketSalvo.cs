/*
 * Each turret on the grid launches a missile at an enemy unit chosen at random, tails excluded.
 * The missile carries getAttackDamage as flat damage, and each turret also reports a MISSILE
 * firing with this card. applyDamage is empty, since damage travels with the Missile objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RocketSalvo : Card
{
    public GameObject missilePrefab;
    public override void Start()
    {
        base.Start();  
    }

    public override void cardAction()
    {
        base.cardAction();
        List<Unit> targets = cellGrid.GetPlayerEnemyUnitsExcludeTails();
        // Returning here avoids indexing an empty target list; no missile is launched.
        if (targets.Count == 0)
        {
            return;
        }
        // Iterates a copy of the turret list.
        foreach (Turret turret in cellGrid.GetTurrets().ToArray())
        {
            // Each turret picks its own target, so several missiles can go to the same unit.
            Unit target = targets[RandomManager.instance.battleRandom.Next(0, targets.Count)];
            Missile missile = Instantiate(missilePrefab, turret.transform.position, turret.transform.rotation).GetComponent<Missile>();
            missile.target = target.transform;
            missile.targetUnit = target;
            missile.actorUnit = turret;
            missile.directFlatDamage = getAttackDamage();
            turret.unitFiredThisTurn(target, AttackType.MISSILE, false, this);
        }
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        // Upgrading adds 2 damage per missile and keeps the card in hand after play.
        attackDamage += 2;
        cardRemainsInHand = true;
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
        return Card.CardFaction.CANNON_WARRIORS;
    }    
    
}
