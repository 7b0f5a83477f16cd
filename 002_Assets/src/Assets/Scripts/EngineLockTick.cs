/*
 * Spawns an engine-lock animation parented to its unit at start and tells that animation to end
 * when the effect ends or is destroyed.
 */
using UnityEngine;

public class EngineLockTick : BaseStatusEffect
{
    public GameObject engineLockEffect;
    private EngineLockAnimation engineLockAnimation;
    public override void Start()
    {
        engineLockAnimation =
            Instantiate(engineLockEffect, unit.transform.position, Quaternion.identity).GetComponent<EngineLockAnimation>();
        engineLockAnimation.transform.SetParent(unit.transform);
        base.Start();
    }

    public override void effectEnded()
    {
        base.effectEnded();

        // The null check covers an animation that was already destroyed.
        if (engineLockAnimation != null)
        {
            engineLockAnimation.end();
        }
        
            
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        if (engineLockAnimation != null)
        {
            engineLockAnimation.end();
        }
    }

    void Update()
    {
        
    }
}
