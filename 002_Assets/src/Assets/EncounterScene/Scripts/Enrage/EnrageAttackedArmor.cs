/*
 * Enrages the unit when it hits an enemy's armor and calms it when it hits a shield. It does this
 * by listening to the game manager's attack events, filtered to this unit as attacker.
 */
using UnityEngine;

public class EnrageAttackedArmor : EnrageBase
{

    protected override void Start()
    {
        base.Start();

        gm.ArmorAttacked += onAttackedArmor;
        gm.ShieldAttacked += onAttackedShield;
    }

    public void onAttackedArmor(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        // Unity's overloaded null check catches a destroyed component that is still subscribed to
        // the events.
        if (this == null)
        {
            return;
        }

        if (enraged)
        {
            return;
        }

        if (e.Attacker == unit)
        {
            enrage();
        }
    }

    public void onAttackedShield(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        if (this == null)
        {
            return;
        }

        if (!enraged)
        {
            return;
        }

        if (e.Attacker == unit)
        {
            stopEnrage();
        }
    }

    void Update()
    {

    }
}
