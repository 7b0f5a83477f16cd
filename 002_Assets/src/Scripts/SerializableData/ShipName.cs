/*
 * Pairs a ship's save ID with a new name so that a name change can be passed along as a single
 * value.
 */
using Febucci.UI.Core;
using TbsFramework.Audio;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Grid.GridStates;
using TbsFramework.Grid.Highliting.Highlighters;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using TMPro;
using Unit = TbsFramework.Units.Unit;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Save IDs here are the same values ShipSelectionManager uses as list positions.
/// </summary>
public class ShipNameChangeEventArgs
{
    public int shipSaveID;
    public string shipName;
    public ShipNameChangeEventArgs(int id, string name)
    {
        shipSaveID = id;
        shipName = name;
    }
}
