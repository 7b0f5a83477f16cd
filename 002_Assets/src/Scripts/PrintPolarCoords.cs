/*
 * Waits two seconds, then colours the assigned hexagon white and every cell that its getFOV
 * returns within radius green, showing the field-of-view result.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using UnityEngine;

public class PrintPolarCoords : MonoBehaviour
{
    public Hexagon hex;
    public int radius = 4;

    void Start()
    {
        StartCoroutine("print");
    }

    IEnumerator print()
    {
        // The delay lets the grid's cells exist before they are queried.
        yield return new WaitForSeconds(2f);
        List<Cell> cells = hex.getFOV(hex, ReferenceManager.instance.cellGrid.Cells, radius);

        hex.SetColor(Color.white);
        foreach (Cell cell in cells)
        {
            cell.SetColor(Color.green);
        }
    }

    void Update()
    {
    }
}
