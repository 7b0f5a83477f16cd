/*
 * Delivers one drone hit after a randomised delay, then removes itself. attack starts a coroutine
 * that waits 0.5 s plus 0.2 to 0.6 s. It then damages the target for baseDmg plus the sum of all
 * registered damage modifiers, plays a damage sound, and destroys this object.
 */
using System.Collections;
using System.Linq;
using TbsFramework.Units;
using UnityEngine;

public class AttackDroneAttackAnim : MonoBehaviour
{
    public int baseDmg = 1;
    public Unit unit;
	void Start ()
	{
	}

	/// <summary>
	/// Modifiers are called with a null actor and a null card, so those that check for their own
	/// unit, like the artifact modifiers in this code, return 0. For example, baseDmg 1 with one +1
	/// modifier that ignores the actor totals 2.
	/// </summary>
	public int getDamageModifiers(int damage, BaseUnit targetUnit)
	{
		var modifiers = ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();

		int mod = 0;
		for (var i = 0; i < modifiers.Length; i++)
		{
			var modifier = modifiers[i];
			var damageModifier = modifier.damageModifier(damage, null, targetUnit, null);
            mod += damageModifier;
		}

		return mod;
	}

    public void attack(Unit actor, Unit target)
    {
        StartCoroutine(attackUnitSeq(actor, target));
    }

    IEnumerator attackUnitSeq(Unit actorUnit, Unit targetUnit)
    {
        yield return new WaitForSeconds(0.5f);

        
        yield return new WaitForSeconds(Random.Range(0.2f, 0.6f));
        targetUnit.DefendHandler(actorUnit, baseDmg + getDamageModifiers(baseDmg, (BaseUnit)targetUnit), AttackType.OTHER, false);
        SoundEffectManager.instance.genericDamage();
        Destroy(gameObject);
	}

    void Update () {
		
	}
}
