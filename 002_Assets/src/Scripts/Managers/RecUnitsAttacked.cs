using System;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Records the attacks dealt during the current turn (who attacked whom, and how), for the artifacts that
/// react to them.
/// </summary>
public class RecUnitsAttacked : MonoBehaviour
{
    public List<AttackEventArgs> attacksThisTurn = new List<AttackEventArgs>();

    private GameManager gm;

    private void OnEnable()
    {
        ReferenceManager.instance.recUnitsAttacked = this;
    }

    private void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        gm.UnitDefended += onUnitDefended;
        ReferenceManager.instance.cellGrid.TurnEnded += onTurnEnded;
    }

    private void OnDestroy()
    {
        if (gm != null)
        {
            gm.UnitDefended -= onUnitDefended;
        }
        if (ReferenceManager.instance.cellGrid != null)
        {
            ReferenceManager.instance.cellGrid.TurnEnded -= onTurnEnded;
        }
    }

    private void onUnitDefended(object sender, AttackEventArgs e)
    {
        attacksThisTurn.Add(e);
    }

    // the units that the given unit attacked this turn
    public List<Unit> unitsAttackedBy(Unit attacker)
    {
        return attacksThisTurn.FindAll(a => a.Attacker == attacker).ConvertAll(a => a.Defender);
    }

    private void onTurnEnded(object sender, EventArgs e)
    {
        attacksThisTurn.Clear();
    }
}
