/*
 * When the battle is ready, gives every enemy unit statusStacks suppress stacks and the owning
 * unit the same number of lock-on stacks, then shows the artifact name. An existing status is
 * reused if the unit already has one; otherwise the tick manager creates it.
 */
using System;
using TbsFramework.Units;

public class Suppressor : ArtifactBase
{
    /// <summary>
    /// Stack count used for both the enemies' suppress status and the owner's lock-on status, 2 by
    /// default.
    /// </summary>
    public int statusStacks = 2;
    
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnBattleReady += LevelLoaded;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnBattleReady -= LevelLoaded;
        }
    }

    public void LevelLoaded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        logger.Info("Enemies level loaded, suppressing all enemies");
        
        foreach (var enemies in gameManager.cellGridManager.GetPlayerEnemyUnits())
        {
            SuppressTick suppressTick = enemies.gameObject.GetComponentInChildren<SuppressTick>();
            // Looking for an existing SuppressTick first means stacks are added to one status per
            // enemy rather than a second status being created.
            if (suppressTick == null)
            {
                suppressTick = (SuppressTick)tickManager.addStatus(enemies, "suppresstick");
            }
            suppressTick.addStack(statusStacks);
        }

        LockOnTick lockOnTick = unit.gameObject.GetComponentInChildren<LockOnTick>();
        if (lockOnTick == null)
        {
            lockOnTick = (LockOnTick)tickManager.addStatus(unit, "lockontick");
        }
        lockOnTick.addStack(statusStacks);
        
        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.DOMINION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
