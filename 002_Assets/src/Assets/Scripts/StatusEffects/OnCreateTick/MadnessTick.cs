/*
 * Stacking madness status. Each addStack spawns a visual effect and plays a sound; when stacks
 * reach activateOnStack, it applies a random debuff, deals 8 madness damage, breaks stealth and
 * consumes activateOnStack stacks. Kills made by the unit remove two stacks through the game
 * manager's OnUnitDestroyed, which is hooked in Start and unhooked in OnDestroy. tick is empty, so
 * stacks change only through these paths.
 */
using TbsFramework.Units;
using UnityEngine;

public class MadnessTick : BaseStatusEffect
{
    public int activateOnStack = 10;
    public GameObject madnessEffect;

    public override void Start()
    {
        base.Start();
        ReferenceManager.instance.gameManager.OnUnitDestroyed += onUnitDestroyed;

        // An attackDamage left at 0 defaults to 6.
        if (attackDamage == 0){
            attackDamage = 6;
        }
    }

    /// <summary>
    /// Remove 2 stacks when the unit destroys another unit
    /// </summary>
    public void onUnitDestroyed(object sender, AttackEventArgs e){
        // Only units destroyed by this unit count.
        if (e.Attacker != unit){
            return;
        }
        removeStack(2);

    }

    public override void addStack(int s){
        base.addStack(s);
        Instantiate(madnessEffect, unit.transform.position, Quaternion.identity);
        SoundEffectManager.instance.madnessTick();

        // tickManager is filled lazily because addStatus below needs it.
        if (tickManager == null){
            tickManager = ReferenceManager.instance.tickManager;
        }


        if (stack >= activateOnStack){
			// madness trigger
			int code = RandomManager.instance.battleRandom.Next(0, 3);
            // Next(0, 3) returns 0, 1 or 2. Each case reuses the matching status already on the
            // unit or adds it through tickManager, then adds stacks to it.
            switch (code){
                case 0:
                    var l = unit.gameObject.GetComponentInChildren<LockOnTick>();
                    if (l == null){
                        l = (LockOnTick)tickManager.addStatus(unit, "lockontick");
                    }
                    l.addStack(2);

                    break;
                case 1:
                    var su = unit.gameObject.GetComponentInChildren<SuppressTick>();
                    if (su == null){
                        su = (SuppressTick)tickManager.addStatus(unit, "suppresstick");
                    }
                    su.addStack(2);
                    break;
                case 2:
                    var sl = unit.gameObject.GetComponentInChildren<SlowTick>();
                    if (sl == null){
                        sl = (SlowTick)tickManager.addStatus(unit, "slowtick");
                    }
                    sl.addStack(2);
                    break;
                case 3:
                    var d = unit.gameObject.GetComponentInChildren<DisableTick>();
                    if (d == null){
                        d = (DisableTick)tickManager.addStatus(unit, "disabletick");
                    }
                    d.addStack(1);
                    break;
            }
            //deal damage
            int damage = 8;
            // The popup shows the same 8 that DefendHandler deals on the next line.
            popupTextManager.spawnText(string.Format("<style=purple>-" + damage + "</style> <sprite name=madness>"), unit.transform, "string");
            //deal 0 against secured so it goes through armor 
            unit.DefendHandler(null, 8, AttackType.MADNESS, false);
            unit.exitStealth();
            // Surplus carries over: with activateOnStack 10, reaching 13 leaves 3, and reaching
            // exactly 10 leaves 0.
            setStack(stack - activateOnStack);

            // With no stacks left, the effect unhooks from the cell grid's TurnEnded and ends. The
            // this != null check skips Destroy when the Unity object is already gone.
            if (stack < 1){

                if (ReferenceManager.instance.cellGrid != null){
                    ReferenceManager.instance.cellGrid.TurnEnded -= this.turnEnded;
                }

                effectEnded();
                if (this != null){
                    Destroy(this.gameObject);
                }
            }



        }
    }

    public override void removeStack(int s){
        // The popup shows the number removed before the base class removes the stacks.
        popupTextManager.spawnText(string.Format("<style=red>-{0}</style> {1}", s, statusName), unit.transform, sprite, "string");
        base.removeStack(s);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (ReferenceManager.instance.gameManager != null){
            ReferenceManager.instance.gameManager.OnUnitDestroyed -= onUnitDestroyed;
        }
    }


    public void onStackAdded(object sender, System.EventArgs e)
    {

    }

    public override void tick(){
        
    }
}
