/*
 * Makes a unit close up and become immune when it is attacked during player 0's turn, and reopen
 * without immunity when the player's turn ends. Start subscribes to the unit's UnitAttacked event
 * and the grid's PlayerTurnEnded event. The animator's closed flag, the unit's isImmune flag and
 * the Immune effect are switched together in both handlers.
 */
using System;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;

public class HermitClosing : MonoBehaviour
{
    public Animator _animator;

    TickManager _tickManager;
    GameManager _gameManager;
    Unit _unit;

    CellGrid _cellGrid;

    void Start()
    {
        _unit = GetComponent<Unit>();
        _unit.UnitAttacked += UnitAttacked;

        _cellGrid = ReferenceManager.instance.cellGrid;
        _cellGrid.PlayerTurnEnded += PlayerTurnEnded;

    }
    public void UnitAttacked(object sender, AttackEventArgs e)
    {
        if(_cellGrid.CurrentPlayerNumber == 0)
        {
            _animator.SetBool("closed", true);
            _unit.isImmune = true;
            ReferenceManager.instance.effectsManager.AddEffect(_unit, UnitEffectsManager.Immune);
        }
    }

    public void PlayerTurnEnded(object sender, EventArgs e)
    {
        // Skips the reset when the animator is unassigned or destroyed.
        if (_animator == null)
        {
            return;
        }
        _animator.SetBool("closed", false);
        _unit.isImmune = false;
        ReferenceManager.instance.effectsManager.RemoveEffect(_unit, UnitEffectsManager.Immune);
    }
}
