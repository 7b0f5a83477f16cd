/*
 * Fires a plasma projectile at a random enemy whenever a status is added to the artifact's unit,
 * and deals damage when that projectile reports a hit. statusAdded filters tick-manager events by
 * the status's owner. applyDamage is the override that receives the Missile as sender.
 */
using System;
using DG.Tweening;
using UnityEngine;

//Plasma sniper artifact. fires a plasma missile at a random enemy any time a status is added to the player's unit.
public class PlasmaSniper : ArtifactBase
{   

    public GameObject projectile;
    public int damage = 5;
    public override void Initialize()
    {
        base.Initialize();
        tickManager.TickAdded += statusAdded;
    }

    private void OnDestroy()
    {
        if(tickManager != null)
            tickManager.TickAdded -= statusAdded;
    }
    
    public void statusAdded(object sender, EventArgs e)
    {
        if(!isActive())return;

        // The sender is expected to be the status GameObject that carries a BaseStatusEffect.
        BaseStatusEffect status = ((GameObject) sender).GetComponent<BaseStatusEffect>();
        if (status.unit == null) return;
        if (status.unit != unit) return;

        logger.Info("Status added, firing plasma at random enemy");
        var unitToAttack = (BaseUnit) gameManager.SelectRandomEnemy();
        fireProjectile(unitToAttack);
        popupName();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
        var projectile = (Missile) sender;
        // A missile whose target is gone deals nothing.
        if(projectile.targetUnit == null)return;
        projectile.targetUnit.DefendHandler(unit, damage, AttackType.MISSILE, false);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.DOMINION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
