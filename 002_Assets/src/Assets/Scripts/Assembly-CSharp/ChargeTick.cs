/*
 * Each time its unit lands an attack that is not of type CHARGE, spends one stack and launches a
 * charge missile from the unit's muzzle at the defender. The listener is attached to the unit's
 * gm.UnitDefended event in Start and removed in effectEnded.
 */
using System;
using GalvoLia.CLog.Core;
using UnityEngine;

public class ChargeTick : BaseStatusEffect
{
    public GameObject chargeMissile;
    
    public override void Start()
    {
        base.Start();
        
        unit.gm.UnitDefended += unitDefended;

    }

    public override void effectEnded()
    {
        base.effectEnded();
        unit.gm.UnitDefended -= unitDefended;
    }

    public void unitDefended(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        // Because CHARGE attacks are ignored, a hit of that type never spends a stack or fires
        // another missile.
        if(e.Attacker != unit || stack <= 0 || e.AttackType == AttackType.CHARGE)
        {
            return;
        }

        // tick runs before the missile fires. At zero stacks, removal waits a frame, so the last
        // missile still launches.
        tick();
        fireCharge(e.Defender);
        
        // Raised here on every use, in addition to the call made by effectEnded.
        OnStackRemoved?.Invoke(this, EventArgs.Empty);
    }
    
    public void fireCharge(TbsFramework.Units.Unit target)
    {
        // Stops for a destroyed effect, a missing defender or a missing owner before any transform
        // is used.
        if (this == null)
        {
           return; 
        }

        if (target == null)
        {
            return;
        }

        if (unit == null)
        {
            return; 
        }
        
        
        GameObject muzzle = ((BaseUnit)unit).getMuzzle();
        SoundEffectManager.instance.chargeFire();
        Missile chargeMissileInstance =
            Instantiate(chargeMissile, muzzle.transform.position, muzzle.transform.rotation)
                .GetComponent<Missile>();
        // The missile receives the target's transform and unit, plus this unit as the actor.
        chargeMissileInstance.target = target.transform;
        chargeMissileInstance.targetUnit = target;
        chargeMissileInstance.actorUnit = unit;
    }
    
    public override void turnEnded(object sender, EventArgs e)
    {
        //do not remove from TurnEnded--- already removed from UnitDefended
    }
    
}
