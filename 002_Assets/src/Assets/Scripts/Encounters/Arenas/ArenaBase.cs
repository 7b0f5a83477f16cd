/*
 * Base behaviour for arenas. Start fetches a logger and the game manager, and play sets acting and
 * starts the Act coroutine. Act clears acting when it is done, so callers can wait on that flag;
 * subclasses override init and Act.
 */
using System.Collections;
using System.Collections.Generic;
using GalvoLia.Common.Patterns;
using UnityEngine;
using GalvoLia.CLog.Core;

public class ArenaBase : MonoBehaviour
{
    public GameManager gm;
    public bool acting;
    protected CLogger logger;
    public virtual void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        gm = ReferenceManager.instance.gameManager;
    }
    
    public virtual void init()
    {
        
    }

    public void play()
    {
        acting = true;
        StartCoroutine(nameof(Act));
    }
    
    public virtual IEnumerator Act()
    {
        acting = false;
        yield return null;
    }
    
    /// <summary>
    /// Sums damageModifier from each registered card modifier and returns only that bonus, not the
    /// total.
    /// </summary>
    public virtual int getDamageModifiers(int damage, BaseUnit actorUnit, BaseUnit targetUnit)
    {
        var cardDamageInterfaces = ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();
        int actorBonus = 0;
        for (int i = 0; i < cardDamageInterfaces.Length; i++)
        {
            var mod = cardDamageInterfaces[i].damageModifier(damage, actorUnit, targetUnit);
            actorBonus += mod;
        }
        return actorBonus;
    }

    public virtual int getAttackDamage(int dmg, BaseUnit target, BaseUnit actor = null)
    {
        // Base damage plus modifiers, clamped at zero: a base of 1 with a -3 bonus gives 0.
        return Mathf.Max(dmg+ getDamageModifiers(dmg, actor, target), 0);
    }
    
    public string getInternalID()
    {
        // The lowercased class name, e.g. ionicstormarena.
        return this.GetType().Name.ToLower();
    }
}
