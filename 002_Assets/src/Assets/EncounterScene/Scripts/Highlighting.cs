/*
 * Shows an enemy's reach when the pointer hovers it. OnPointerEnter gathers the unit's reachable
 * cells plus its own and widens them by the selected ability's range through getHighlightCells. It
 * highlights that set, restyles the destination cells and marks the player units the enemy can
 * attack. OnPointerExit unmarks the stored cells and those units, then marks the units friendly.
 * Both handlers do nothing while the grid is targeting, and entering also does nothing for a unit
 * with no armor left.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.UI.HUDs;
using TbsFramework.UI.Windows;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.EventSystems;

public class HighlightEnemyRange : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameManager gm;
    public CellGrid cellGrid;
    public bool fovTargeting;
    public BaseUnit baseUnit;
    public bool showRange = true;
    public GameObject abilityDescription;

    /// <summary>
    /// Set on enter and read on exit, so exit clears only the cells this component highlighted.
    /// </summary>
    protected List<Cell> cellsCurrentlyHighlighted;

    // Start is called before the first frame update
    public virtual void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        cellGrid = ReferenceManager.instance.cellGrid;
        baseUnit = GetComponent<BaseUnit>();
        fovTargeting = baseUnit.fovTargeting;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual HashSet<Cell> getHighlightCells(Cell originCell, List<Cell> destinationCells)
    {
        // Adds the origin to the caller's own list, so OnPointerEnter's later loop over
        // selectableCells also restyles the unit's cell.
        destinationCells.Add(originCell);
        HashSet<Cell> cellsToMark = destinationCells.ToHashSet();

        if (baseUnit._attackAIAction.selectedAbility == null)
            return cellsToMark;
        
        if (!showRange)
            return cellsToMark;
        
        // After adding rangeBonus, a range of 0 is kept at 0 or above and any other range at 1 or
        // above. For example, range 2 with bonus -3 gives 1, and range 0 with bonus 1 gives 1.
        int attackRangePadding = 0;
        if (baseUnit._attackAIAction.selectedAbility.AttackRange == 0)
        {
            attackRangePadding = Mathf.Max(baseUnit._attackAIAction.selectedAbility.AttackRange + baseUnit.rangeBonus, 0);
        }
        else
        {
            attackRangePadding = Mathf.Max(baseUnit._attackAIAction.selectedAbility.AttackRange + baseUnit.rangeBonus, 1);
        }
        foreach (var destinationCell in destinationCells)
        {
            // The union of radii around every destination covers each cell attackable after any
            // move; destination cells must be Hexagon for the cast.
            cellsToMark.UnionWith(((Hexagon) destinationCell).GetCellsInRadius(destinationCell, cellGrid.Cells, attackRangePadding, fovTargeting).ToHashSet());
        }

        return cellsToMark;
    }


    /// <summary>
    /// these events should never fire if targeting is happening
    /// </summary>
    /// <param name="eventData"></param>
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // this == null uses Unity's destroyed-object check and guards against events reaching a
        // destroyed component.
        if (this == null || cellGrid == null || cellGrid.isTargeting || baseUnit.currentArmor <= 0)
        {
            return;
        }

        if (abilityDescription != null)
        {
            abilityDescription.SetActive(true);
        }
        
        var selectableCells = baseUnit.GetAvailableDestinations(cellGrid.Cells).ToList();
        var cellsToMark = getHighlightCells(this.baseUnit.Cell, selectableCells);
        this.baseUnit.Cell.highlightArea(cellsToMark.ToList());
        
        // Same padding rule as getHighlightCells, with an extra case that gives 0 when no ability
        // is selected.
        int attackRangePadding = 0;
        if (baseUnit._attackAIAction.selectedAbility == null)
        {
            attackRangePadding = 0;
        }
        else if (baseUnit._attackAIAction.selectedAbility.AttackRange == 0)
        {
            attackRangePadding = Mathf.Max(baseUnit._attackAIAction.selectedAbility.AttackRange + baseUnit.rangeBonus, 0);
        }
        else
        {
            attackRangePadding = Mathf.Max(baseUnit._attackAIAction.selectedAbility.AttackRange + baseUnit.rangeBonus, 1);
        }
        //make highlighted cells white instead of lighter opacity same color as possible cells
        foreach (var denestationCell in selectableCells)
        {
            denestationCell.gameObject.GetComponent<SpriteRenderer>().material.EnableKeyword("_ADDDOT");

            // With zero padding or the range hidden, destinations get a fully transparent color
            // instead of a highlight tint.
            if (attackRangePadding == 0 || !showRange)
                denestationCell.gameObject.GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0);
        }
        cellsCurrentlyHighlighted = cellsToMark.ToList();


        // Only player units attackable from the current cell are marked, not units reachable after
        // moving.
        var playerUnits = cellGrid.GetPlayerShipUnitsWithPayload().Where((u) => baseUnit.IsUnitAttackable(u, baseUnit.Cell)).ToList();
        playerUnits.ForEach((u) => u.MarkAsReachableEnemy());
    }

    /// <summary>
    /// these events should never fire if targeting is happening
    /// </summary>
    /// <param name="eventData"></param>
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (this == null || cellGrid == null || cellGrid.isTargeting)
        {
            return;
        }
        
        if (abilityDescription != null)
        {
            abilityDescription.SetActive(false);
        }

        if (cellsCurrentlyHighlighted != null)
        {
            foreach (var cell in cellsCurrentlyHighlighted)
            {
                cell.UnMark();
            }
        }

        // Uses the same filter as on enter; those units are then marked friendly again.
        var playerUnits = cellGrid.GetPlayerShipUnitsWithPayload().Where((u) => baseUnit.IsUnitAttackable(u, baseUnit.Cell)).ToList();
        playerUnits.ForEach((u) => u.UnMarkAsReachableEnemyFn());

        playerUnits.ForEach((u) => u.MarkAsFriendly());
    }
}
