/*
 * Builds stacks toward a threshold, then deals eldritch damage to its own unit. Each addStack that
 * brings the stack to activateOnStack or more deals damage once and subtracts the threshold. Each
 * unit destroyed by this effect's unit removes 2 stacks. tick is empty, so turns never wear it
 * down.
 */
using TbsFramework.Units;
using UnityEngine;
using Random = UnityEngine.Random;

public class CorruptionTick : BaseStatusEffect
{
    public int activateOnStack = 10;
    public int damage = 10;
    public GameObject madnessEffect;

    public override void Start()
    {
        base.Start();
        // Removed in OnDestroy while the manager still exists.
        ReferenceManager.instance.gameManager.OnUnitDestroyed += onUnitDestroyed;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (ReferenceManager.instance != null && ReferenceManager.instance.gameManager != null)
        {
            ReferenceManager.instance.gameManager.OnUnitDestroyed -= onUnitDestroyed;
        }
    }

    public void onUnitDestroyed(object sender, AttackEventArgs e)
    {
        
        if (e.Attacker != unit)
        {
            return;
        }

        // Uses the base removeStack, so dropping below one schedules removal a frame later.
        removeStack(2);
    }
    
    public override void addStack(int s)
    {
        base.addStack(s);
        if (stack >= activateOnStack)
        {
            SoundEffectManager.instance.eldritchDamage();
            unit.DefendHandler(unit, damage, AttackType.ELDRITCH, true);
            // Example with the default threshold 10: stack 8 plus 5 gives 13, deals 10 damage and
            // leaves 3. Only one activation happens per call, so 25 leaves 15.
            setStack(stack - activateOnStack);
            
            // Reaching exactly the threshold leaves 0, which ends the effect and destroys the
            // GameObject at once.
            if (stack < 1)
            {
                cellGridManager.TurnEnded -= turnEnded;
                effectEnded();
                if (this != null)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void onStackAdded(object sender, System.EventArgs e)
    {
        // do nothing
    }
    
    public override void tick()
    {
        // do nothing
    }
    
}
