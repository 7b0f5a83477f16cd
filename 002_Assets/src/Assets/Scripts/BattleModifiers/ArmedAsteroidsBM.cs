/*
 * Turns the destruction of an "asteroids" unit's corpse into an area blast. When the game manager
 * raises OnCorpseDestroyed, the handler spawns an explosion effect on the dead unit's cell and
 * each neighbouring cell, then deals 3 damage to every attackable unit within one cell. The hook
 * is registered only when the battle-scene condition holds, and ShouldAsteroidsShow always answers
 * true.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using Unity.Mathematics;
using UnityEngine;

public class ArmedAsteroidsBM : BattleModifierBase, ForceAsteroids
{
    public GameObject secondaryExplosionEffect;

    public override void Initialize()
    {
        gm.OnCorpseDestroyed += OnCorpseDestroyed;
    }

    public void OnCorpseDestroyed(object sender, AttackEventArgs e)
    {
        if (gm.battleEnded)
        {
            return;
        }

        if (e.DefenderUnitTransform == null)
        {
            return;
        }

        if (e.Defender.GetComponent<BaseUnit>().UnitName != "asteroids")
        {
            return;
        }

        foreach (var cell in gm.cellGridManager.Cells)
        {
            // Distance 1 covers the destroyed unit's own cell (distance 0) and every adjacent
            // cell, and one effect instance is created per matching cell.
            if (e.Defender.Cell.GetDistance(cell) <= 1)
            {
                var secondaryExplosion = Instantiate(secondaryExplosionEffect,
                    new Vector3(cell.gameObject.transform.position.x, cell.gameObject.transform.position.y,
                        cell.gameObject.transform.position.z), Quaternion.identity);
            }
        }

        var dmg = 3;


        blink();
        var painCausers = gm.cellGridManager.GetAllAttackableUnitsWithPayload();
        // The loop walks a ToArray copy, so it is unaffected if DefendHandler changes the source
        // collection.
        foreach (var unit in painCausers.ToArray())
        {
            if (e.Defender.Cell.GetDistance(unit.Cell) <= 1)
            {
                unit.DefendHandler(null, dmg, AttackType.OTHER);
            }
        }
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }

    public bool ShouldAsteroidsShow()
    {
        return true;
    }
}
