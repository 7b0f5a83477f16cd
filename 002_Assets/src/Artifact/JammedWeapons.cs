/*
 * When the artifact's unit is attacked by a unit whose PlayerNumber is 0 or 2, waits half a second
 * and fires a missile at the enemy with the lowest HP. applyDamage receives the missile as sender
 * and deals 5 plus damage modifiers to its target.
 */
using System.Collections;
using TbsFramework.Units;
using UnityEngine;

public class JammedWeapons : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();

        unit.UnitAttacked += UnitOnUnitAttacked;
    }

    void OnDestroy()
    {
        if (unit != null)
        {
            unit.UnitAttacked -= UnitOnUnitAttacked;
        }
    }

    void UnitOnUnitAttacked(object sender, AttackEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        if (e.Attacker == null)
        {
            return;
        }

        if (e.Attacker.PlayerNumber != 0 && e.Attacker.PlayerNumber != 2)
        {
            return;
        }

        // Started by method name, so renaming fire breaks this call.
        StartCoroutine("fire");
    }

    public IEnumerator fire()
    {
        yield return new WaitForSeconds(0.5f);

        // This local shadows the unit field: the target goes to fireMissile, while the field still
        // names the shooter.
        var unit = (BaseUnit) gameManager.SelectEnemyWithLowestHP();
        fireMissile(unit);
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
        popupName();
        var missile = (Missile) sender;

        if (missile.targetUnit == null)
        {
            return;
        }

        // Modifiers see a base of 5, so a +1 modifier makes the hit 6.
        missile.targetUnit.DefendHandler(unit, 5 + getDamageModifiers(unit, missile.targetUnit, 5), AttackType.MISSILE, false);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.VANGUARD;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
