using System;
using TbsFramework.Units;
using UnityEngine;

// Stealth assault (the card StealthAssault adds it for the battle): whenever a player ship enters stealth,
// every enemy within attackRange cells of it takes attackDamage damage. description holds the card's text.
public class StealthAssaultBM : BattleModifierBase
{
    public int attackDamage;
    public int attackRange = 1;
    public string description;

    public override void Initialize()
    {
        gm.UnitEnteredStealth += unitEnteredStealth;
    }

    private void unitEnteredStealth(object sender, EventArgs e)
    {
        var ship = sender as Unit;
        if (this == null || ship == null || ship.PlayerNumber != 0 || ship.Cell == null || attackDamage <= 0)
        {
            return;
        }

        bool hitAny = false;
        foreach (var enemy in gm.cellGridManager.GetPlayerEnemyUnits().ToArray())
        {
            if (enemy == null || enemy.Cell == null || enemy.currentArmor <= 0)
            {
                continue;
            }
            if (ship.Cell.GetDistance(enemy.Cell) > attackRange)
            {
                continue;
            }
            int damage = Mathf.Max(attackDamage + getDamageModifiers(attackDamage, ship, enemy), 0);
            enemy.DefendHandler(ship, damage, AttackType.OTHER, false);
            hitAny = true;
        }

        if (hitAny)
        {
            blink();
        }
    }

    public override string GetExtraInfo()
    {
        return description ?? "";
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }
}
