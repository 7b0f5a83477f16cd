/*
 * A storm arena. init announces it after a second and adds the ionicstorm battle mod. Each Act
 * plays particles, an alert and a sound, then hits every attackable unit for 1 environmental
 * damage after card modifiers. The arena passes itself as the DamageInterface on those hits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TbsFramework.Units;
using UnityEngine;

public class IonicStormArena : ArenaBase, DamageInterface
{
    public ParticleSystem particles;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void init()
    {
        StartCoroutine(nameof(initAnimation));
    }

    public IEnumerator initAnimation()
    {

        yield return new WaitForSeconds(1);
        string space = LocalHelper.GetArenaLocalizedTextDetected(LocalHelper.GetValueForKeyInUI("ionic_storm_arena"));
        // The mod is added in the delayed coroutine, one second after init, not at once.
        ReferenceManager.instance.battleModManager.addMod("ionicstorm");
        DialogueManager.ShowAlert(space);
    }
    
    public override IEnumerator Act()
    {
        particles.Play();
        DialogueManager.ShowAlert(LocalHelper.GetValueForKeyInUI("ionic_storm_arena"));
        SoundEffectManager.instance.ionicStorm();
        foreach (var unit in gm.cellGridManager.GetAllAttackableUnitsWithPayload().ToArray())
        {
            // A base of 1 goes through getAttackDamage, so a -1 modifier drops it to 0.
            unit.DefendHandler(null, getAttackDamage(1, (BaseUnit)unit), this, AttackType.ENVIRONMENTAL);
        }
        SoundEffectManager.instance.genericDamage();
        yield return new WaitForSeconds(1);
        acting = false;
    }
    
    /// <summary>
    /// The post-shield hook returns 0 whatever it is given.
    /// </summary>
    public int postShieldDamage(Unit unit, int shieldDamage, int originalDamage, int remainingDamage)
    {
        return 0;
    }

    /// <summary>
    /// The post-armor hook hands remainingDamage back unchanged.
    /// </summary>
    public int postArmorDamage(Unit unit, int armorDamage, int originalDamage, int remainingDamage)
    {
        return remainingDamage;
    }
}
