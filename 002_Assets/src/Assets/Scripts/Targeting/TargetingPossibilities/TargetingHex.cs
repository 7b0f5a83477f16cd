/*
 * Targets a single hex cell, which can be required to be empty and can optionally drive area
 * highlighting. Start creates an optional follow sprite that replaces the cursor and line.
 * cardIsTargeting sets up the same targeting state as the board variant and hooks getHighlightArea
 * when aoeMode is set. Each frame, Update places the sprite on the highlighted cell or under the
 * pointer, tints it by validity, parks the card left or right and handles right-click cancel.
 * playOnUnit resolves the cell and plays the card, and finishing or cancelling restores ship
 * selection and hides the sprite.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.InputSystem;

public class TargetingHex : Targeting
{
	/// <summary>
	/// Optional; when assigned, its instance is shown in place of the cursor and targeting line.
	/// </summary>
	public GameObject followSpritePrefab;

	private GameObject followSpriteInst;

	public bool mustBeEmpty;

	/// <summary>
	/// When true, cardIsTargeting hooks card.getHighlightArea into AOETargeting and sets the grid's
	/// AOE flag.
	/// </summary>
	public bool aoeMode;

	private void OnEnable()
	{
		gamepadCursor = ReferenceManager.instance.gamepadCursor;
	}

	public override void Start()
	{
		base.Start();
		if (followSpritePrefab != null)
		{
			// Created once at the origin and kept hidden until Update shows it during targeting.
			followSpriteInst = UnityEngine.Object.Instantiate(followSpritePrefab, new Vector3(0f, 0f, 0f), Unity.Mathematics.quaternion.identity);
			followSpriteInst.SetActive(value: false);
		}
	}

	public override void cardIsTargeting()
	{
		gm.setHighlightCard(card);
		gm.disableShipSelection();
		// Hex cards have no acting unit, so any earlier actor is cleared.
		actorUnit = null;
		GameObject gameObject = UnityEngine.Object.Instantiate(targetLineGamePrefab, new Vector3(2000f, 2000f, 2000f), Quaternion.identity);
		targetLine = gameObject.GetComponent<TargetingLine>();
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
		foreach (BaseUnit allUnit in cellGrid.GetAllUnits())
		{
			allUnit.dimUnit();
		}
		cellGrid.isTargeting = true;
		gm.cardManager.disableCardsInteraction();
		gm.unitDeselected += unitDeselected;
		gm.UnitClicked += unitClicked;
		gm.UnitSelected += unitSelected;
		cellGrid.OnCellHighlightedEvent += OnCellHighlighted;
		isTargeting = true;
		gm.cardCurrentlyTargeting = true;
		gm.cardCurrentlyTargetingObj = card;
		cardFollow.Target = cardPlayingLocationLeft;
		card.setHetCostProjected();
		PopulateActiveArtifacts();
		this.OnTargetingStarted?.Invoke(this, EventArgs.Empty);
		if (aoeMode)
		{
			gm.cellGridManager.AOETargeting += card.getHighlightArea;
			cellGrid.isAOETargeting = true;
		}
	}

	protected override void targetingIsDone()
	{
		base.targetingIsDone();
		gm.enableShipSelection();
		// Setting null drops all AOETargeting delegates.
		gm.cellGridManager.AOETargeting = null;
		if (!(followSpriteInst == null))
		{
			followSpriteInst.SetActive(value: false);
			gm.cellGridManager.AOETargeting -= card.getHighlightArea;
		}
	}

	protected override void targetingIsCancelled()
	{
		base.targetingIsCancelled();
		gm.enableShipSelection();
		if (!(followSpriteInst == null))
		{
			followSpriteInst.SetActive(value: false);
			gm.cellGridManager.AOETargeting -= card.getHighlightArea;
		}
	}

	public override void Update()
	{
		if (isTargeting)
		{
			if (followSpriteInst != null)
			{
				cursor.gameObject.SetActive(value: false);
				targetLine.gameObject.SetActive(value: false);
				followSpriteInst.SetActive(value: true);
				if (gm.cellHighlighted != null)
				{
					followSpriteInst.gameObject.transform.position = gm.cellHighlighted.transform.position;
					// On a valid cell the blend is 0 (no hit effect). When mustBeEmpty is set and
					// the cell is occupied, the keyword is enabled and the blend set to 1 to flag
					// the cell.
					if ((mustBeEmpty && !gm.cellHighlighted.IsTaken) || !mustBeEmpty)
					{
						followSpriteInst.GetComponent<SpriteRenderer>().material.SetFloat("_HitEffectBlend", 0f);
					}
					else
					{
						followSpriteInst.GetComponent<SpriteRenderer>().material.EnableKeyword("HITEFFECT_ON");
						followSpriteInst.GetComponent<SpriteRenderer>().material.SetFloat("_HitEffectBlend", 1f);
					}
				}
				else
				{
					// With no highlighted cell, the sprite follows the mouse, or the gamepad's
					// virtual mouse when the cursor is hidden, at z -0.01.
					Vector3 position;
					if (Cursor.visible)
					{
						position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 20f);
					}
					else
					{
						position = new Vector3(gamepadCursor.virtualMouse.position.ReadValue().x, gamepadCursor.virtualMouse.position.ReadValue().y, 20f);
					}
					Vector3 vector = Camera.main.ScreenToWorldPoint(position);
					followSpriteInst.gameObject.transform.position = new Vector3(vector.x, vector.y, -0.01f);
				}
			}
			// The arrow follows the card's top anchor only when targeting neither from a ship nor
			// for damage.
			if (!isTargetingFromShip && !damageTargeting)
			{
				targetArrow.GetComponent<TargetingArrow>().activate();
				targetArrow.GetComponent<TargetingArrow>().followObject = card.cardTopAnchor;
			}
			else
			{
				targetArrow.GetComponent<TargetingArrow>().deactivate();
			}
			// When RightHalf is true the card moves to the left playing location, otherwise to the
			// right one.
			if (RightHalf())
			{
				cardFollow.Target = cardPlayingLocationLeft;
			}
			else
			{
				cardFollow.Target = cardPlayingLocationRight;
			}
			if (Mouse.current.rightButton.wasPressedThisFrame)
			{
				targetingIsCancelled();
			}
			// Adds to timeMouseHeld for every frame the left button stays down; nothing here
			// resets it.
			if (Mouse.current.leftButton.isPressed)
			{
				timeMouseHeld += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Defaults to red feedback, switching to possible only for a player-0 unit that passes the
	/// heat, condition and can-act checks, and only when the card does not need an empty cell.
	/// </summary>
	public override void unitSelected(object sender, EventArgs e)
	{
		cursor.setActionNotPossibile();
		targetLine.setRedLine();
		targetArrow.GetComponent<TargetingArrow>().redArrow();
		if (isTargeting && !mustBeEmpty && !(gm.unitSelected == null) && gm.unitSelected.PlayerNumber == 0 && card.canAffordHeat(gm.unitSelected) && card.isCardConditionSatisfied(gm.unitSelected) && card.unitCanAct(gm.unitSelected))
		{
			cursor.setActionPossibile(gm.unitSelected.Cell);
		}
	}

	public override void targetHovering(object sender, EventArgs e)
	{
		cursor.setActionNotPossibile();
		targetLine.setRedLine();
		targetArrow.GetComponent<TargetingArrow>().redArrow();
		if (isTargeting && !mustBeEmpty && !(gm.unitSelected == null) && gm.unitSelected.PlayerNumber == 1 && actorUnit.IsUnitAttackable(gm.unitSelected, actorUnit.Cell))
		{
			cursor.setActionPossibile(gm.unitSelected.Cell);
		}
	}

	/// <summary>
	/// A unit named "proximitymine" is handled like an empty click, so the highlighted cell is used
	/// and checked against mustBeEmpty. Any other unit gives its own cell, unless mustBeEmpty
	/// rejects it.
	/// </summary>
	public override bool playOnUnit(BaseUnit unit)
	{
		if (unit == null || unit.UnitName == "proximitymine")
		{
			if ((mustBeEmpty && !gm.cellHighlighted.IsTaken) || !mustBeEmpty)
			{
				targetedCell = gm.cellHighlighted;
			}
			else
			{
				invalidTarget();
				return false;
			}
		}
		else if (!mustBeEmpty)
		{
			targetedCell = unit.Cell;
		}
		else
		{
			invalidTarget();
			return false;
		}
		card.cardAction();
		card.cardPlayedAnimation();
		gm.enableShipSelection();
		gm.setCardsPlayableState();
		targetingIsDone();
		return true;
	}

	/// <summary>
	/// Returns null for an occupied centre when mustBeEmpty is set, otherwise a one-cell list
	/// holding just the centre.
	/// </summary>
	public virtual List<Cell> getHighlightArea(Cell centerCell)
	{
		if (centerCell.IsTaken && mustBeEmpty)
		{
			return null;
		}
		return new List<Cell> { centerCell };
	}

	public override void OnCellHighlighted(object sender, EventArgs e)
	{
		if (isTargeting)
		{
			Cell cell = (Cell)sender;
			// With a follow sprite only its tint changes and the method returns early; without one
			// the cursor, line and arrow turn green or red.
			if ((mustBeEmpty && !cell.IsTaken) || !mustBeEmpty)
			{
				if (followSpriteInst != null)
				{
					followSpriteInst.GetComponent<SpriteRenderer>().material.SetFloat("_HitEffectBlend", 0f);
					return;
				}
				cursor.setActionPossibile(cell);
				targetLine.setGreenLine();
				targetArrow.GetComponent<TargetingArrow>().greenArrow();
			}
			else if (followSpriteInst != null)
			{
				followSpriteInst.GetComponent<SpriteRenderer>().material.EnableKeyword("HITEFFECT_ON");
				followSpriteInst.GetComponent<SpriteRenderer>().material.SetFloat("_HitEffectBlend", 1f);
			}
			else
			{
				cursor.setActionNotPossibile();
				targetLine.setRedLine();
				targetArrow.GetComponent<TargetingArrow>().redArrow();
			}
		}
	}

	public override GameObject getNextPossibleTarget()
	{
		return null;
	}

	public override TargetingType getTargetingType()
	{
		return TargetingType.hex;
	}
}
