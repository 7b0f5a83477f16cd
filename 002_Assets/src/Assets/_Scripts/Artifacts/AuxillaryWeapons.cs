/*
 * Fires a missile at a random enemy half a second after the artifact's unit plays an attack card.
 * The card-played event starts the fire coroutine, fireMissile hooks applyDamage to the missile,
 * and the hit deals 2 damage plus any registered damage modifiers.
 */
using System;
using System.Collections;
using TbsFramework.Units;
using UnityEngine;

public class AuxillaryWeapons : ArtifactBase
{

    private int missileDamage = 2;
    public override void Initialize()
    {
        base.Initialize();
        this.gameManager.OnCardPlayed += this.onCardPlayed;
    }

    private void OnDestroy()
    {
        if (this.gameManager != null)
            this.gameManager.OnCardPlayed -= this.onCardPlayed;
    }

    /// <summary>
    /// A targeting counts only for an attack card played by this unit while gameManager has a unit
    /// selected.
    /// </summary>
    public override bool CanTrigger(Targeting targeting)
    {
        if (targeting.actorUnit != this.unit || !this.isActive())
            return false;
        if (targeting.card != null && targeting.card.getCardType() == Card.CardType.ATTACK && (this.gameManager.unitSelected != null))
            return true;
        return false;
    }

    public void onCardPlayed(object sender, EventArgs e)
    {
        if (!this.isActive())
            return;
        CardPlayedArgs cardPlayedArgs = (CardPlayedArgs)e;
        if (cardPlayedArgs.card.getCardType() != Card.CardType.ATTACK || !(cardPlayedArgs.actorUnit != null) || !(cardPlayedArgs.actorUnit == this.unit))
            return;
        // Started by name, so the coroutine method must stay named fire.
        this.StartCoroutine("fire");
    }

    public IEnumerator fire()
    {
        yield return new WaitForSeconds(0.5f);
        // fireMissile returns without firing if no enemy is found.
        BaseUnit baseUnit = (BaseUnit)this.gameManager.SelectRandomEnemy();
        this.fireMissile(baseUnit);
    }

    /// <summary>
    /// For example, with registered modifiers summing to 1, the target receives 2 + 1 = 3 missile
    /// damage.
    /// </summary>
    public override void applyDamage(object sender, EventArgs e)
    {
        this.popupName();
        Missile missile = (Missile) sender;
        if (missile.targetUnit == null)
            return;
        missile.targetUnit.DefendHandler(this.unit,
            this.missileDamage + this.getDamageModifiers(this.unit, missile.targetUnit,
                this.missileDamage), AttackType.MISSILE);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.ASTRO_MEGACORP;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
