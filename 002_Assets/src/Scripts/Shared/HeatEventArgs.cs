/*
 * Carries the unit and its heat before and after a change, passed with BaseUnit's heat events.
 */
using System;
using TbsFramework.Units;

public class HeatEventArgs : EventArgs
{
    public Unit Unit;
    public int previousHeatValue;
    public int currentHeatValue;

    public HeatEventArgs(Unit unit, int previousHeatValue, int currentHeatValue)
    {
        Unit = unit;
        this.previousHeatValue = previousHeatValue;
        this.currentHeatValue = currentHeatValue;
    }
}
