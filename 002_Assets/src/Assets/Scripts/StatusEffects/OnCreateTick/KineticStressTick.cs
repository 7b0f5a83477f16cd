using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.UI;

public class KineticStressTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        unit.UnitMoveFinished += onMoveFinished;
        unit.UnitKnockedBack += onKnockBackFinished;
        cellGridManager.PlayerTurnEnded += CellGridManagerOnTurnEnded;
    }

    private void CellGridManagerOnTurnEnded(object sender, System.EventArgs e)
    {
        // Player units tick once at the end of the player turn, and only if they moved.
        if (unit.PlayerNumber == 0 && unit.movedThisTurn){
            tick();
        }
    }

    /// <summary>
    /// Here for cases, when moving away from enemies
    /// </summary>
    public void onMoveFinished(object sender, MovementEventArgs mArgs)
    {
        // Damage is 2 per cell on the path, so a 3-cell path deals 6.
        if (unit == null || unit.currentArmor <= 0){
            return;
        }
        //doesnt require to do damage first, because kinetic movement wont lead to death
        unit.DefendHandler(null, 2*mArgs.Path.Count, AttackType.OTHER, false);

        
        //if the player's unit moved, it takes tick at end of turn instead
        if (unit.PlayerNumber != 0){
            // Non-player units tick right after each move.
            tick();
        }
    }

    /// <summary>
    /// Damage is 2 per cell between origin and destination, so a 2-cell knockback deals 4; this
    /// ticks for every owner.
    /// </summary>
    public void onKnockBackFinished(object sender, MovementEventArgs mArgs)
    {
        if (unit == null || unit.currentArmor <= 0){
            return;
        }
        //doesnt get cancelled by evasion
        unit.DefendHandler(null, 2*mArgs.OriginCell.GetDistance(mArgs.DestinationCell), AttackType.OTHER, false);
        tick();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        unit.UnitMoveFinished -= onMoveFinished;
        unit.UnitKnockedBack -= onKnockBackFinished;
        // All three subscriptions from Start are removed here.
        cellGridManager.PlayerTurnEnded -= CellGridManagerOnTurnEnded;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
