/*
 * Makes the owning unit the centre of the fight. At game start, at least numOfEnemiesToAggro
 * enemies are made to target it. Each armor hit on it adds one madness stack to every other player
 * ship, and its destruction makes the game manager declare defeat. Handlers are subscribed in
 * Initialize only if the artifact is active at that moment.
 */
using System;
using TbsFramework.Units;

public class Traumatophobia : ArtifactBase
{
    /// <summary>
    /// The minimum number of enemies whose aggro must include this unit after onGameStarted runs.
    /// </summary>
    public int numOfEnemiesToAggro = 1;

    public override void Initialize()
    {
        base.Initialize();
        if (!isActive())
        {
            return;
        }
        unit.ArmorAttacked += OnUniAttacked;
        gameManager.OnUnitDestroyed += onUnitDestroyed;
        gameManager.cellGridManager.GameStarted += onGameStarted;
    }
    
    private void OnDestroy()
    {
        if (unit != null)
        {
            unit.ArmorAttacked -= OnUniAttacked;
        }
        
        if (gameManager != null) {
            gameManager.OnUnitDestroyed -= onUnitDestroyed;
            
            if (gameManager.cellGridManager != null) {
                gameManager.cellGridManager.GameStarted -= onGameStarted;
            }
        }
    }
    
    public void onGameStarted(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        aggroEnemies();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }
    
    public void onUnitDestroyed(object sender, AttackEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        if (unit == null)
        {
            return;
        }

        // OnUnitDestroyed fires for any unit, but only this unit's loss leads to defeat.
        if ((Unit)sender != unit)
        {
            return;
        }

        gameManager.defeat();
    }

    public void OnUniAttacked(object sender, AttackEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        if (unit == null)
        {
            return;
        }

        // Only hits on this unit spread madness.
        if (e.Defender != unit)
        {
            return;
        }

        var friendlies = gameManager.cellGridManager.GetPlayerShipUnits();

        foreach (var friendly in friendlies)
        {
            // The owner never gains madness from its own hits.
            if (friendly == unit)
            {
                continue;
            }
             
            MadnessTick madnessTick = friendly.gameObject.GetComponentInChildren<MadnessTick>();
            if (madnessTick == null)
            {
                madnessTick = (MadnessTick)tickManager.addStatus(friendly, "madnesstick");
            }

            int amountofMadness = 1;
            madnessTick.addStack(amountofMadness);
            logger.Info("Adding madness: " + amountofMadness);
        }
        
    }

    /// <summary>
    /// Works in two passes. The first counts enemies whose aggro already contains this unit. The
    /// second taunts further enemies, passing 3 to taunt, until the count reaches
    /// numOfEnemiesToAggro. With the default of 1: if one enemy is already aggroed, nothing is
    /// taunted; if none is, only the first listed enemy is taunted. Every enemy unit must carry an
    /// Aggro component.
    /// </summary>
    public void aggroEnemies()
    {
        var enemies = gameManager.cellGridManager.GetPlayerEnemyUnits();


        var foundAggroedEnemies = new System.Collections.Generic.List<Unit>();
        foreach (var enemy in enemies)
        {
            var aggro = enemy.gameObject.GetComponent<Aggro>();
            if (aggro.getAggroedUnit().Contains(unit))
            {
                foundAggroedEnemies.Add(enemy);
            }
        }

        if (foundAggroedEnemies.Count >= numOfEnemiesToAggro)
        {
            return;
        }

        foreach (var enemy in gameManager.cellGridManager.GetPlayerEnemyUnits())
        {
            if (foundAggroedEnemies.Contains(enemy))
            {
                continue;
            }
            var aggro = enemy.gameObject.GetComponent<Aggro>();
            aggro.taunt(unit, 3);
            foundAggroedEnemies.Add(enemy);
            if (foundAggroedEnemies.Count >= numOfEnemiesToAggro)
            {
                return;
            }
        }
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
