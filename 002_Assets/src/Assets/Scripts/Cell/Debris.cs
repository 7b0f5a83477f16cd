/*
 * Acts as a cover effect on one hex cell. Units standing in it get a single debriscovertick status
 * from the tick manager, and the particle material shows a looping shine while they are covered.
 * Start registers the effect on its cell and subscribes to the grid's UnitAdded and CellOccupied
 * events. Arrivals add cover if it is absent; departures tick the cover once and stop the shine.
 * OnDestroy removes both subscriptions.
 */
using System;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.HOMMExample;
using TbsFramework.Layout;
using TbsFramework.Units;
using UnityEngine;

public class Debris : MonoBehaviour, CellEffectInterface
{
    public GameManager gm;

    private PopupTextManager popupTextManager;

    private TickManager tickManager;

    public Cell cell;

    private Guid uid;

    // Start is called before the first frame update
    private void Start()
    {
        popupTextManager = ReferenceManager.instance.popupTextManager;
        gm = ReferenceManager.instance.gameManager;
        tickManager = ReferenceManager.instance.tickManager;
        gm.cellGridManager.UnitAdded += CellGridManagerOnUnitAdded;
        gm.cellGridManager.CellOccupied += OnCellOccupied;
        // Without an assigned cell the object is not registered as an effect, and the UnitAdded
        // handler returns early.
        if (cell != null)
        {
            ((HOMMHex)cell).addEffect(this, true);
        }

        // uid tags the shine tween, so a departure can kill exactly this object's tween.
        uid = Guid.NewGuid();
    }

    private void CellGridManagerOnUnitAdded(object sender, UnitCreatedEventArgs e)
    {
        if (cell == null)
        {
            return;
        }

        // Any unit added anywhere on the grid triggers a rescan of this cell, so units already
        // standing here gain cover if they lack it.
        foreach (var unit in cell.GetCurrentUnits())
        {
            if (unit != null && unit.GetComponent<Unit>() != null)
            {
                // The child-component check keeps cover at one stack per unit, however often this
                // runs.
                if (unit.gameObject.GetComponentInChildren<DebrisCoverTick>() == null)
                {
                    ((DebrisCoverTick)tickManager.addStatus(unit, "debriscovertick")).addStack(1);
                    DOTween.Kill(Guid.NewGuid());
                    gameObject.GetComponent<ParticleSystemRenderer>().material
                        .DOFloat(1, "_ShineLocation", 2).SetDelay(0.25f).SetLoops(-1).SetId(uid);
                }
            }
        }
    }

    public void OnCellOccupied(object sender, CellOccupiedArgs args)
    {
        if (args.origin == cell || args.destination == cell)
        {
            if (args.unit == null)
            {
                return;
            }
            if (args.destination == cell)
            {
                // Units flagged justSpawned get no cover from this path.
                if (args.unit.GetComponent<Unit>().justSpawned)
                {
                    return;
                }
                if (args.unit.gameObject.GetComponentInChildren<DebrisCoverTick>() == null)
                {
                    ((DebrisCoverTick)tickManager.addStatus(args.unit, "debriscovertick")).addStack(1);
                    DOTween.Kill(Guid.NewGuid());
                    gameObject.GetComponent<ParticleSystemRenderer>().material
                        .DOFloat(1, "_ShineLocation", 2).SetDelay(0.25f).SetLoops(-1).SetId(uid);
                }
            }
            // When this cell is both origin and destination, cover is added above and then ticked
            // here in the same call.
            if (args.origin == cell)
            {
                var cover = args.unit.gameObject.GetComponentInChildren<DebrisCoverTick>();
                if (cover != null)
                {
                    cover.tick();
                    // Killing the tween by uid and resetting _ShineLocation to 0 ends the shine
                    // even in the middle of a loop.
                    DOTween.Kill(uid);
                    gameObject.GetComponent<ParticleSystemRenderer>().material
                        .SetFloat("_ShineLocation", 0);
                }
            }
        }
    }

    public void OnDestroy()
    {
        gm.cellGridManager.UnitAdded -= CellGridManagerOnUnitAdded;
        gm.cellGridManager.CellOccupied -= OnCellOccupied;
    }

    private void Update()
    {
    }

    public void endEffect()
    {
    }

    /// <summary>
    /// Reports the debris as not destroyable to callers of the cell effect interface.
    /// </summary>
    public bool destroyableEffect()
    {
        return false;
    }

    public bool preventAddingEffects()
    {
        return false;
    }

    /// <summary>
    /// Deactivates rather than destroys, so OnDestroy and its unsubscriptions do not run here.
    /// </summary>
    public void forceDestroy()
    {
        gameObject.SetActive(false);
    }

    public string getSpecialText()
    {
        return "";
    }

    public string getKeywordID()
    {
        return "debris";
    }
}
