/*
 * On hover, shows the dash monster's ability description and highlights the hex cells on a
 * straight line from this unit to the first unit its Aggro has chosen. On exit, it hides the
 * description, unmarks those cells and resets the marking of player ships that the base unit can
 * attack. Both handlers return early while the grid is targeting. Start fetches the Aggro and Unit
 * from the same object, so it has to run before the first hover.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using TbsFramework.Cells;

public class DashMonsterHighlightRange : HighlightEnemyRange, IPointerEnterHandler, IPointerExitHandler
{
    public Aggro aggro;
    public TbsFramework.Units.Unit unit;

    public override void Start()
    {
        base.Start();
        aggro = this.gameObject.GetComponent<Aggro>();
        unit = this.gameObject.GetComponent<TbsFramework.Units.Unit>();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (this == null || cellGrid == null || cellGrid.isTargeting == true)
        {
            return;
        }

        if (abilityDescription != null)
        {
            abilityDescription.SetActive(true);
        }
        List <TbsFramework.Units.Unit> aggroUnits = aggro.getAggroedUnit();
        if (aggroUnits.Count == 0)
        {
            return;
        }
        else
        {
            TbsFramework.Units.Unit aggroUnit = aggroUnits[0];
            cellsCurrentlyHighlighted = new List<Cell>();
            // cubeLineDraw yields cube coordinates, so every grid cell is tested against that list
            // and each cell whose CubeCoord lies on the line is collected; every cell is cast to
            // Hexagon.
            List<Vector3> line = ((Hexagon)unit.Cell).cubeLineDraw((Hexagon)unit.Cell, (Hexagon)aggroUnit.Cell);
            foreach (Cell cell in cellGrid.Cells)
            {
                if (line.Contains(((Hexagon)cell).CubeCoord))
                {
                    cellsCurrentlyHighlighted.Add(cell);
                }
            }
            baseUnit.Cell.highlightArea(cellsCurrentlyHighlighted);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (this == null || cellGrid == null || cellGrid.isTargeting == true)
        {
            return;
        }
        if (abilityDescription != null)
        {
            abilityDescription.SetActive(false);
        }
        if (cellsCurrentlyHighlighted != null)
        {
            foreach (Cell cell in cellsCurrentlyHighlighted)
            {
                cell.UnMark(true);
            }
        }
        List<TbsFramework.Units.Unit> ProcessedTargets = new List<TbsFramework.Units.Unit>();
        // Payload-carrying player ships that the base unit can attack from its current cell first
        // lose their reachable-enemy mark and are then marked as friendly again.
        ProcessedTargets = cellGrid.GetPlayerShipUnitsWithPayload().Where(u => baseUnit.IsUnitAttackable(u, baseUnit.Cell)).ToList();

        ProcessedTargets.ForEach(u =>
        {
            u.UnMarkAsReachableEnemyFn();
        });
        ProcessedTargets.ForEach(u =>
        {
            u.MarkAsFriendly();
        });
    }

}
