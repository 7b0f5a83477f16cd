/*
 * Battle boss modifier. Every non-boss, non-passive unit added for player 1 gets one stack of the
 * channelingtick status, unless it already carries a ChannelingTick component. It also contributes
 * 2 to the player's card draw and reports that enemies attack right after spawning.
 */
using TbsFramework.Units;

public class EagerChaosBMBoss : BattleModifierBase, PlayerNumberOfCardDrawInterface, EnemiesAttackAfterSpawnInterface
{
    
    #region Base Methods

    public override void Initialize()
    {
        gm.cellGridManager.UnitAdded+= CellGridManagerOnUnitAdded;
    }

    private void CellGridManagerOnUnitAdded(object sender, UnitCreatedEventArgs e)
    {
        if (e.unit == null)
        {
            return;
        }

        var baseUnit = e.unit.GetComponent<BaseUnit>();

        if (baseUnit.PlayerNumber != 1)
        {
            return;
        }

        // The component check keeps a unit that already has the status from receiving another
        // instance.
        if (!baseUnit.isBoss && !baseUnit.passive && baseUnit.gameObject.GetComponentInChildren<ChannelingTick>() == null)
        {
            tickManager.addStatus(baseUnit, "channelingtick").addStack(1);
        }
        
    }
    


    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    #endregion




    #region Drawing cards

    public int numberOfCardsToDraw(int numCardsToDraw)
    {

        // The incoming count is ignored; the slot blinks 1.2 seconds after each query.
        Invoke("blink",1.2f);
        return 2;
    }

    #endregion

    public bool attackAfterSpawn()
    {
        return true;
    }
}
