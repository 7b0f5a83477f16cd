/*
 * Plays the end-of-turn animation: Start subscribes to the grid's TurnEnded event, and every turn
 * end creates the animation prefab at the canvas position.
 */
using UnityEngine;
using System;
using TbsFramework.Grid;

//handles animation of end turn (currently no major purpose)
public class EndTurnUI : MonoBehaviour
{
    public CellGrid cellGridManager;
    public GameObject endTurnAnimation;
    public GameObject canvas;

    private void Start()
    {
        cellGridManager.TurnEnded += endTurn;
    }

    public void endTurn(System.Object sender, System.EventArgs e)
    {
        Instantiate(endTurnAnimation, canvas.transform.position, Quaternion.identity);
    }

    private void Update()
    {

    }
}
