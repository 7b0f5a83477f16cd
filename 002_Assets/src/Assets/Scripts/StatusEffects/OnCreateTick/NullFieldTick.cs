/*
 * Status effect granting immunity. Start sets isImmune and subscribes to UnitAttacked, and each
 * attack then removes one stack through tick and raises OnStackRemoved until stacks reach zero.
 * effectEnded clears immunity and unsubscribes, and OnDestroy also clears isImmune whenever the
 * unit still exists.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.UI;

public class NullFieldTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        this.unit.isImmune = true;

        //don't remove stacks when attack by attack was evaded
        this.unit.UnitAttacked += unitDefended;
    }

    public void unitDefended(object sender, AttackEventArgs e)
    {
        if (stack <= 0){
            return;
        }
        tick();
        OnStackRemoved?.Invoke(this, System.EventArgs.Empty);
    }

    public override void effectEnded()
    {
        base.effectEnded();
        this.unit.isImmune = false;
        this.unit.UnitAttacked -= unitDefended;
    }

    public override void turnEnded(object sender, System.EventArgs e)
    {
    }

    public void OnDestroy()
    {
        base.OnDestroy();

        // A unit already destroyed is left alone, since there is no flag to reset.
        if (unit == null){
            return;
        }
        
        this.unit.isImmune = false;
    }

}
