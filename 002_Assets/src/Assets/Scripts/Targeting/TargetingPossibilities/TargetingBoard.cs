/*
 * Handles cards that act on the whole board, so any click plays them with no validity check.
 * cardIsTargeting disables ship selection, dims every unit, hooks the selection and hover
 * handlers, lights up relevant artifacts and shows dry-run projections through
 * StartProjectionBoard. While targeting, Update drags the card toward the pointer and cancels on a
 * right click. playOnUnit records the clicked cell, runs the card and finishes. Both finishing and
 * cancelling re-enable ship selection.
 */
using System;
using System.Linq;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.InputSystem;

public class TargetingBoard : Targeting
{
	protected override void targetingIsDone()
	{
		base.targetingIsDone();
		// Assigning null drops every AOETargeting delegate, not only this card's.
		gm.cellGridManager.AOETargeting = null;
		gm.enableShipSelection();
	}

	protected override void targetingIsCancelled()
	{
		base.targetingIsCancelled();
		gm.enableShipSelection();
	}

	private void OnEnable()
	{
		// Cached for Update, which reads the gamepad's virtual mouse whenever the hardware cursor
		// is hidden.
		gamepadCursor = ReferenceManager.instance.gamepadCursor;
	}

	/// <summary>
	/// The cursor is first set to possible with no cell; it is then pinned to the selected unit's
	/// cell only for a player-0 unit that can afford the card's heat cost.
	/// </summary>
	public override void unitSelected(object sender, EventArgs e)
	{
		cursor.setActionPossibile();
		if (isTargeting && !(gm.unitSelected == null) && gm.unitSelected.PlayerNumber == 0 && gm.unitSelected.canAffordHeat(card.heatCost))
		{
			cursor.setActionPossibile(gm.unitSelected.Cell);
		}
	}

	/// <summary>
	/// For each player ship, with no actor and the ship as target, every registered shield, range
	/// and damage modifier is asked for its effect; each one that returns nonzero and is an
	/// ArtifactBase is shown on the ship's artifact panel. The ship's own artifacts are shown when
	/// CanTrigger accepts this targeting.
	/// </summary>
	public void PopulateActiveArtifacts()
	{
		foreach (Unit playerShipUnit in gm.cellGridManager.GetPlayerShipUnits())
		{
			BaseShip baseShip = (BaseShip)playerShipUnit;
			// These fields are overwritten for each ship and keep the last ship's values after the
			// loop, which StartProjectionBoard then reads.
			actorUnit = null;
			targetedUnit = (BaseUnit)playerShipUnit;
			// ToArray iterates a snapshot, so the registered collection can change during the
			// modifier calls without breaking the loop.
			CardShieldModifierInterface[] array = ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();
			foreach (CardShieldModifierInterface cardShieldModifierInterface in array)
			{
				if (cardShieldModifierInterface.shieldGainModifier(card.shieldValue, actorUnit, targetedUnit, card) != 0 && targetedUnit != null && targetedUnit.activeArtifactPanel != null && cardShieldModifierInterface is ArtifactBase artifactBase)
				{
					targetedUnit.activeArtifactPanel.addArtifact(artifactBase.artifactDetails);
				}
			}
			CardRangeModifierInterface[] array2 = ReferenceManager.instance.CardRangeModifierInterfaces.ToArray();
			foreach (CardRangeModifierInterface cardRangeModifierInterface in array2)
			{
				if (cardRangeModifierInterface.rangeModifierInterface(card.range, actorUnit, targetedUnit, card) != 0 && targetedUnit != null && targetedUnit.activeArtifactPanel != null && cardRangeModifierInterface is ArtifactBase artifactBase2)
				{
					targetedUnit.activeArtifactPanel.addArtifact(artifactBase2.artifactDetails);
				}
			}
			CardDamageModifierInterface[] array3 = ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();
			foreach (CardDamageModifierInterface cardDamageModifierInterface in array3)
			{
				if (cardDamageModifierInterface.damageModifier(card.attackDamage, actorUnit, targetedUnit, card) != 0 && targetedUnit != null && targetedUnit.activeArtifactPanel != null && cardDamageModifierInterface is ArtifactBase artifactBase3)
				{
					targetedUnit.activeArtifactPanel.addArtifact(artifactBase3.artifactDetails);
				}
			}
			DefenseModifierInterface[] array4 = ReferenceManager.instance.DefenseModifierInterfaces.ToArray();
			foreach (DefenseModifierInterface defenseModifierInterface in array4)
			{
				// Defense modifiers report on the actor's panel, so they add nothing unless
				// actorUnit is set.
				if (defenseModifierInterface.defenseModifier(card.attackDamage, actorUnit, targetedUnit, card.attackType) != 0 && actorUnit != null && actorUnit.activeArtifactPanel != null && defenseModifierInterface is ArtifactBase artifactBase4)
				{
					actorUnit.activeArtifactPanel.addArtifact(artifactBase4.artifactDetails);
				}
			}
			foreach (ArtifactBase artifactsInst in baseShip.artifactsInst)
			{
				if (artifactsInst.CanTrigger(this) && playerShipUnit != null && playerShipUnit.activeArtifactPanel != null)
				{
					playerShipUnit.activeArtifactPanel.addArtifact(artifactsInst.artifactDetails);
				}
			}
		}
	}

	public override void unitDeselected(object sender, EventArgs e)
	{
	}

	public override void cardIsTargeting()
	{
		gm.setHighlightCard(card);
		gm.disableShipSelection();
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
		// Every unit is dimmed, since a board card has no acting unit to exclude.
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
		// The projections go up last, after PopulateActiveArtifacts has set actorUnit and
		// targetedUnit, which the dry runs read.
		StartProjectionBoard();
	}

	/// <summary>
	/// For each dry-run entry, a nonzero Damage shows an attack projection on that entry's unit,
	/// with actorUnit as the attacker. A nonzero Shield shows a defence projection computed from
	/// targetedUnit. An entry with both makes two EnableProjectionOnUnit calls.
	/// </summary>
	public void StartProjectionBoard()
	{
		ProjectionStats[] boardDryRun = card.GetBoardDryRun().ToArray();
		foreach (ProjectionStats projectionStats in boardDryRun)
		{
			if (projectionStats.Damage != 0)
			{
				AttackStats attackStats = projectionStats.Unit.DefendHandlerDryRun(actorUnit, projectionStats.Damage, card, projectionStats.TrueDamage);
				projectionStats.Unit.EnableProjectionOnUnit(attackStats);
			}
			if (projectionStats.Shield != 0)
			{
				DefenseStats defenseStats = targetedUnit.DefenseProjectionDryRun(projectionStats.Shield);
				projectionStats.Unit.EnableProjectionOnUnit(null, defenseStats);
			}
		}
	}

	public override void onNewShipSelected(object sender, ShipSelectionManager.ShipSelectionEventArgs e)
	{
	}

	public override void targetHovering(object sender, EventArgs e)
	{
		cursor.setActionPossibile();
		if (isTargeting && !(gm.unitSelected == null) && gm.unitSelected.PlayerNumber == 1 && actorUnit.IsUnitAttackable(gm.unitSelected, actorUnit.Cell))
		{
			cursor.setActionPossibile(gm.unitSelected.Cell);
		}
	}

	/// <summary>
	/// A click on empty space uses the highlighted cell, and a click on a unit uses that unit's
	/// cell.
	/// </summary>
	public override bool playOnUnit(BaseUnit unit)
	{
		if (unit == null)
		{
			targetedCell = gm.cellHighlighted;
		}
		else
		{
			targetedCell = unit.Cell;
		}
		card.cardAction();
		card.cardPlayedAnimation();
		// Ship selection is re-enabled here and again inside targetingIsDone.
		gm.enableShipSelection();
		gm.setCardsPlayableState();
		targetingIsDone();
		return true;
	}

	public override void Update()
	{
		if (!isTargeting)
		{
			return;
		}
		// Hiding the cursor and clearing cardFollow's target each frame lets the card track the
		// pointer instead of a fixed resting spot.
		cursor.gameObject.SetActive(value: false);
		cardFollow.Target = null;
		Vector3 vector;
		if (Cursor.visible)
		{
			// The z of 20 gives the depth at which ScreenToWorldPoint projects the screen
			// position.
			vector = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 20f);
		}
		else
		{
			vector = new Vector3(gamepadCursor.virtualMouse.position.ReadValue().x, gamepadCursor.virtualMouse.position.ReadValue().y, 20f);
		}
		Vector3 vector2 = Camera.main.ScreenToWorldPoint(vector);
		// The speed is min(10, distance / deltaTime), so one frame moves the card at most 10 *
		// deltaTime. For example, at deltaTime 0.02 a gap of 0.1 gives 5, a step of 0.1 that lands
		// exactly on the pointer. A gap of 1 is capped at 10, a step of 0.2.
		Vector2 vector3 = ((Vector2)vector2 - (Vector2)card.transform.position).normalized * Mathf.Min(10f, Vector2.Distance(card.transform.position, vector2) / Time.deltaTime);
		card.transform.Translate(vector3 * Time.deltaTime);
		// The mouse's right button cancels even when the gamepad cursor is in use.
		if (Mouse.current.rightButton.wasPressedThisFrame)
		{
			targetingIsCancelled();
		}
	}

	public override GameObject getNextPossibleTarget()
	{
		return null;
	}

	public override TargetingType getTargetingType()
	{
		return TargetingType.board;
	}
}
