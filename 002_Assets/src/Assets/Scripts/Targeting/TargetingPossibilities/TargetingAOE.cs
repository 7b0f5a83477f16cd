/*
 * Runs area-of-effect card targeting in two phases: first a friendly acting unit is chosen, then a
 * cell to centre the area on. cardIsTargeting starts from the current ship, dims the other units,
 * previews the area around the ship's cell and hooks card.getHighlightArea into the grid manager's
 * AOETargeting event. Each click goes through playOnUnit: before an actor exists it tries to make
 * the clicked unit the actor, and afterwards it resolves a cell, plays the card and ends
 * targeting. Finishing and cancelling both stop the projection and unhook getHighlightArea.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class TargetingAOE : Targeting
{
	/// <summary>
	/// When true, an occupied cell is rejected, and clicking a unit does not set the target cell.
	/// </summary>
	public bool mustBeEmpty;

	public override void Start()
	{
		base.Start();
	}

	protected override void targetingIsCancelled()
	{
		base.targetingIsCancelled();
		StopProjection();
		// Unhooks the area provider added in cardIsTargeting, so the grid stops asking this card
		// for an area once targeting has ended.
		gm.cellGridManager.AOETargeting -= card.getHighlightArea;
	}

	protected override void targetingIsDone()
	{
		base.targetingIsDone();
		StopProjection();
		gm.cellGridManager.AOETargeting -= card.getHighlightArea;
	}

	public override void cardIsTargeting()
	{
		gm.setHighlightCard(card);
		possibleTargetUnits = null;
		// The line is spawned far off-screen at (2000, 2000, 2000) and only gets its real start
		// position in the branch below.
		GameObject gameObject = UnityEngine.Object.Instantiate(targetLineGamePrefab, new Vector3(2000f, 2000f, 2000f), Quaternion.identity);
		targetLine = gameObject.GetComponent<TargetingLine>();
		// Damage cards start the line at the card's top anchor and show the cursor; other cards
		// hide the cursor and start the line at the card's centre.
		if (damageTargeting)
		{
			targetLine.setStartPos(new Vector2(card.cardTopAnchor.transform.position.x, card.cardTopAnchor.transform.position.y));
			targetLine.startTrans = card.cardTopAnchor.transform;
			lineRendererFollowMouse = true;
			targetLine.gameObject.SetActive(value: true);
			cursor.gameObject.SetActive(value: true);
			cursor.setDefault();
			targetLine.setRedLine();
			cursor.gameObject.SetActive(value: true);
			cursor.setDefault();
		}
		else
		{
			cursor.gameObject.SetActive(value: false);
			cursor.setDefault();
			lineRendererFollowMouse = true;
			targetLine.setRedLine();
			targetLine.setStartPos(new Vector2(card.transform.position.x, card.transform.position.y));
		}
		cellGrid.isTargeting = true;
		gm.cardManager.disableCardsInteraction();
		isTargeting = true;
		gm.cardCurrentlyTargeting = true;
		gm.cardCurrentlyTargetingObj = card;
		cardFollow.Target = cardPlayingLocationLeft;
		targetFromShip(gm.shipSelectionManager.currentShip);
		List<Unit> allUnits = cellGrid.GetAllUnits();
		// The foreach casts each Unit to BaseUnit, so a unit of any other type would throw; the
		// acting unit is left undimmed.
		foreach (BaseUnit item in allUnits)
		{
			if (!(item == actorUnit))
			{
				item.dimUnit();
			}
		}
		gm.UnitSelected += targetHovering;
		gm.unitDeselected += targetStoppedHovering;
		List<Cell> highlightCells = getHighlightCells(gm.shipSelectionManager.currentShip.Cell);
		gm.shipSelectionManager.currentShip.Cell.highlightArea(highlightCells);
		gm.cellGridManager.AOETargeting += card.getHighlightArea;
		cellGrid.isAOETargeting = true;
		card.setHetCostProjected(gm.shipSelectionManager.currentShip);
		PopulateActiveArtifacts();
		this.OnTargetingStarted?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Returns false after an actor is chosen, true when an actor candidate fails its checks or the
	/// card is played, and false for every other rejected click.
	/// </summary>
	public override bool playOnUnit(BaseUnit unit)
	{
		// With neither a clicked unit nor an actor there is nothing to act with, so the click is
		// rejected.
		if (unit != null || actorUnit != null)
		{
			if (unit != null && !actorSelected && unit.PlayerNumber == 0)
			{
				if (card.canAffordHeat(unit) && card.unitCanAct(unit) && card.isCardConditionSatisfied(unit))
				{
					targetShipFromShip(unit);
					actorUnit = unit;
					actorSelected = true;
					actorUnit.AttackRange = card.getRange();
					// Removes the range highlight of radius card.range around the selected unit's
					// cell; the cell is cast to Hexagon to get the radius.
					List<Cell> cellsInRadius = ((Hexagon)gm.unitSelected.Cell).GetCellsInRadius(gm.unitSelected.Cell, cellGrid.Cells, card.range, isFovEnabled());
					gm.unitSelected.Cell.deHighlightArea(cellsInRadius);
					cellGrid.isTargeting = true;
					cellGrid.isAOETargeting = true;
					// Clears all cell marks, then marks only the enemies the new actor can attack
					// from its current cell.
					foreach (Cell cell in cellGrid.Cells)
					{
						cell.UnMark();
					}
					cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer).FindAll((Unit u) => unit.IsUnitAttackable(u, unit.Cell)).ForEach(delegate(Unit u)
					{
						u.MarkAsReachableEnemy();
					});
					gm.cellGridManager.AOETargeting += card.getHighlightArea;
					gm.unitDeselected -= unitDeselected;
					gm.UnitClicked -= unitClicked;
					gm.UnitSelected -= unitSelected;
					return false;
				}
				invalidTarget();
				return true;
			}
			// Cell phase: with no unit the selected cell is used; with a unit its cell is used
			// unless mustBeEmpty, in which case targetedCell keeps its earlier value.
			if (unit == null)
			{
				targetedCell = gm.cellSelected;
			}
			else if (!mustBeEmpty)
			{
				targetedCell = unit.Cell;
			}
			if (targetedCell == null || (mustBeEmpty && targetedCell.IsTaken))
			{
				invalidTarget();
				return false;
			}
			if (card.isInRangeCell(targetedCell) && targetedCell != null && card.canAffordHeat(actorUnit) && card.unitCanAct(actorUnit) && card.isCardConditionSatisfied(actorUnit))
			{
				// The affected cells are stored before cardAction runs.
				aoeCells = card.getHighlightArea(targetedCell);
				card.cardAction();
				card.cardPlayedAnimation();
				gm.setCardsPlayableState();
				isTargeting = false;
				foreach (Unit enemyUnit in cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer))
				{
					enemyUnit.UnMark();
				}
				foreach (Unit currentPlayerUnit in cellGrid.GetCurrentPlayerUnits())
				{
					currentPlayerUnit.UnMark();
					currentPlayerUnit.MarkAsFriendly();
				}
				targetingIsDone();
				return true;
			}
			invalidTarget();
			return false;
		}
		invalidTarget();
		return false;
	}

	/// <summary>
	/// Hover feedback only runs after an actor is chosen: green when the cell is in range and is
	/// either empty or not required to be, otherwise red.
	/// </summary>
	public override void OnCellHighlighted(object sender, EventArgs e)
	{
		if (actorSelected && isTargeting)
		{
			Cell cell = (Cell)sender;
			if (card.isInRangeCell(cell) && ((mustBeEmpty && !cell.IsTaken) || !mustBeEmpty))
			{
				cursor.setActionPossibile(cell);
				targetLine.setGreenLine();
				targetArrow.GetComponent<TargetingArrow>().greenArrow();
			}
			else
			{
				cursor.setActionNotPossibile();
				targetLine.setRedLine();
				targetArrow.GetComponent<TargetingArrow>().redArrow();
			}
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public override GameObject getNextPossibleTarget()
	{
		return null;
	}

	public override TargetingType getTargetingType()
	{
		return TargetingType.AOE;
	}
}
