/*
 * Runs one card's targeting session on the hex grid, from picking an acting ship to choosing a
 * target and playing the card. cardIsTargeting opens a session, builds the target line and makes
 * the current ship the actor through targetFromShip. It then hooks targetHovering and
 * targetStoppedHovering to the game manager's selection events, and those handlers drive the red
 * or green feedback, damage and shield projections and artifact panels. targetSelected passes the
 * pick to playOnUnit, while targetingIsCancelled, targetingIsDone and resetTargeting undo the
 * shared marks, tints, cursors and subscriptions. Update keeps the card parked away from the
 * pointer and cancels on right-click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Febucci.UI.Core.Parsing;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using NaughtyAttributes;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using TbsFramework.Players;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Random = System.Random;

/// <summary>
/// Attached next to a Card component and an MMFollowTarget on the same object; subclasses override
/// the virtual handlers and getTargetingType to change how a card picks its cells and targets.
/// </summary>
public class Targeting : MonoBehaviour
{
    public GameObject targetLineGamePrefab;
    public GameObject targetArrow;

    public GameObject unitSelectPrefab;
    protected GameObject unitSelectCursorInst;
    public GameObject targetSelectPrefab;
    protected GameObject targetSelectCursorInst;

    /// <summary>
    /// Created fresh by each cardIsTargeting call and destroyed by resetTargeting,
    /// targetingIsCancelled or a successful targetSelected, so it is only valid while a session is
    /// open.
    /// </summary>
    protected TargetingLine targetLine;
    protected bool lineRendererFollowMouse;
    /// <summary>
    /// Gate checked by most handlers and by Update; set by cardIsTargeting and cleared by
    /// targetingIsCancelled, targetingIsDone and a successful playOnUnit.
    /// </summary>
    public bool isTargeting;

    protected CellGrid cellGrid;
    public Card card;
    protected GameManager gm;
    public GamepadCursor gamepadCursor;

    /// <summary>
    /// The ship that will play the card; every range, projection and artifact calculation is
    /// measured from its cell, so it must be set before cellInRange or getNextPossibleTarget can
    /// return targets.
    /// </summary>
    public BaseUnit actorUnit;
    public BaseUnit targetedUnit;
    public Cell targetedCell;
    public List<Cell> aoeCells;

    public CardCursor cursor;

    CardManager cardManager;

    /// <summary>
    /// False means the next click on a player-0 unit picks the actor in playOnUnit rather than
    /// playing the card.
    /// </summary>
    public bool actorSelected;

    public Transform cardPlayingLocationLeft;
    public Transform cardPlayingLocationRight;
    protected MMFollowTarget cardFollow;

    /// <summary>
    /// When true, Update hides the card-anchored arrow because the target line starts at the ship
    /// instead.
    /// </summary>
    protected bool isTargetingFromShip;
    public bool fovTargeting;
    /// <summary>
    /// One-turn override on top of fovTargeting, honoured by isFovEnabled and cleared on every
    /// targetSelected call.
    /// </summary>
    public bool fovTargetingDisabledForATurn;
    /// <summary>
    /// Makes cardIsTargeting anchor the line and cursor to the card's top anchor, and keeps Update
    /// from showing the arrow.
    /// </summary>
    public bool damageTargeting;

    /// <summary>
    /// In the scenes listed in targetingDisabledScenes the component disables itself before
    /// touching any reference, so Update never runs and no events are subscribed there.
    /// </summary>
    public virtual void Start()
    {
        if (targetingDisabledScenes.Contains(NavigationManager.instance.currentScene))
        {
            this.enabled = false;
            return;
        }
        
        cardManager = ReferenceManager.instance.cardManager;

        cellGrid = ReferenceManager.instance.cellGrid;
        card = gameObject.GetComponent<Card>();
        targetArrow = cardManager.targetArrow;
        unitSelectPrefab = cardManager.unitSelectPrefab;
        targetSelectPrefab = cardManager.targetSelectPrefab;
        targetLineGamePrefab = cardManager.targetLine2d;
        cursor = ReferenceManager.instance.cardCursor;
        gamepadCursor = ReferenceManager.instance.gamepadCursor;
        gm = ReferenceManager.instance.gameManager;

        // Drawing the card clears any actor or target left from an earlier play.
        card.OnCardDrawn += onCardDrawn;
        cardPlayingLocationLeft = cardManager.cardPlayingLocationLeft;
        cardPlayingLocationRight = cardManager.cardPlayingLocationRight;
        cardFollow = GetComponent<MMFollowTarget>();

        // Re-aim mid-session when the player switches ship; onNewShipSelected ignores the event
        // outside a session.
        gm.shipSelectionManager.OnShipSelection += onNewShipSelected;
    }

    /// <summary>
    /// Clears every player ship's artifact panel; ships or panels that are null are skipped so a
    /// destroyed ship does not stop the loop.
    /// </summary>
    public void resetArtifactsPanel()
    {
        //as ship changes, artifact panel needs to be updated
        var player1Ships = gm.cellGridManager.GetPlayerShipUnits();
        foreach (var player1Ship in player1Ships)
        {
            if (player1Ship != null && player1Ship.activeArtifactPanel != null)
            {
                player1Ship.activeArtifactPanel.clearPanel();
            }
        }
    }

    /// <summary>
    /// Adds to the actor's panel each modifier artifact whose hook returns a nonzero value for the
    /// current card, actor and target, then adds any ship artifact whose CanTrigger accepts this
    /// targeting. It only adds entries, so targetHovering and targetStoppedHovering clear the
    /// panels with resetArtifactsPanel right before calling it, keeping entries from piling up. The
    /// hooks run even with no actor; the null checks only guard the panel writes.
    /// </summary>
    public void PopulateActiveArtifacts()
    {
        // Modifier lists are snapshotted with ToArray before iterating; the four loops below
        // follow the same pattern for shield, range, damage and defense hooks.
        var shieldModifierArtifacts = ReferenceManager.instance.CardShieldModifierInterfaces.ToArray();
        
        //card shield modifier
        for (var i = 0; i < shieldModifierArtifacts.Length; i++)
        {
            var modifiedShieldValue = shieldModifierArtifacts[i].shieldGainModifier(
                card.shieldValue, actorUnit, targetedUnit, card);
            if (actorUnit != null && 
                actorUnit.activeArtifactPanel != null && modifiedShieldValue != 0)
            {
                var artifactBase = shieldModifierArtifacts[i] as ArtifactBase;
                if (artifactBase != null)
                {
                    actorUnit.activeArtifactPanel.addArtifact(artifactBase.artifactDetails);
                }
            }
        }

        //card range modifier
        var rangeModifierArtifacts = ReferenceManager.instance.CardRangeModifierInterfaces.ToArray();
        
        // The range hook is asked about the card's base range, and an artifact is listed when that
        // call returns nonzero.
        for (var i = 0; i < rangeModifierArtifacts.Length; i++)
        {
            var intModifier = rangeModifierArtifacts[i]
                .rangeModifierInterface(card.range, actorUnit, targetedUnit, card);
            if (actorUnit != null &&
                actorUnit.activeArtifactPanel != null && intModifier != 0)
            {
                var artifactBase = rangeModifierArtifacts[i] as ArtifactBase;
                if (artifactBase != null)
                {
                    actorUnit.activeArtifactPanel.addArtifact(artifactBase.artifactDetails);
                }
            }
        }


        //attack damage modifer
        var damageModifierArtifacts = ReferenceManager.instance.CardDamageModifierInterfaces.ToArray();
        
        // A nonzero damage result for the current target lists the artifact, so moving the hover
        // to another enemy can change which entries show.
        for (var i = 0; i < damageModifierArtifacts.Length; i++)
        {
            var modifiedDamage = damageModifierArtifacts[i]
                .damageModifier(card.attackDamage, actorUnit, targetedUnit, card);

            if (actorUnit != null &&
                actorUnit.activeArtifactPanel != null &&
                modifiedDamage != 0)
            {
                var artifactBase = damageModifierArtifacts[i] as ArtifactBase;
                if (artifactBase != null)
                {
                    actorUnit.activeArtifactPanel.addArtifact(artifactBase.artifactDetails);
                }
            }
        }

        //defense modifier
        var defenseModifierArtifacts = ReferenceManager.instance.DefenseModifierInterfaces.ToArray();
        
        // Defense hooks receive the card's attack damage and attack type rather than a shield
        // value.
        for (var i = 0; i < defenseModifierArtifacts.Length; i++)
        {
            var modifiedDefense = defenseModifierArtifacts[i]
                .defenseModifier(card.attackDamage, this.actorUnit, this.targetedUnit, card.attackType);
            if (actorUnit != null && actorUnit.activeArtifactPanel != null && modifiedDefense != 0)
            {
                var artifactBase = defenseModifierArtifacts[i] as ArtifactBase;
                if (artifactBase != null)
                {
                    actorUnit.activeArtifactPanel.addArtifact(artifactBase.artifactDetails);
                }
            }
        }
        
        //other artifact details, not edited by this game object, but shouldn't interfere
        //as applying interfaces in other cases shouldn't change the prediction
        var ships = gm.cellGridManager.GetPlayerShipUnits();
        // Covers artifacts that are not modifier hooks: every player ship's artifacts are checked
        // and shown on that ship's own panel, not the actor's.
        foreach (var unit in ships)
        {
            foreach (var baseShipArtifactsInst in ((BaseShip)unit).artifactsInst)
            {
                //add artifacts that are currently applying to panel
                if (baseShipArtifactsInst.CanTrigger(this))
                {
                    if (unit != null && unit.activeArtifactPanel != null)
                    {
                        unit.activeArtifactPanel.addArtifact(baseShipArtifactsInst.artifactDetails);
                    }    
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole session around the newly selected ship instead of patching it: panels and
    /// heat bars are cleared, the session is torn down and reopened, hover is replayed, then heat
    /// cost and artifacts are recomputed for the new ship.
    /// </summary>
    public virtual void onNewShipSelected(object sender, ShipSelectionManager.ShipSelectionEventArgs e)
    {
        if (!isTargeting)
        {
            return;
        }
        
        // Heat bars are redrawn from each ship's current heat and capacity so the old ship's
        // projected heat cost disappears before the new one is applied.
        resetArtifactsPanel();

        //update target line heat for each ship
        var ships = cellGrid.GetPlayerShipUnits();
        foreach (var ship in ships)
        {
            ((BaseUnit)ship).heatProgressBar.updateBar(((BaseUnit)ship).currentHeat, ((BaseUnit)ship).getHeatCapacity(), 0);
        }
        //select new ship choice
        
        var cellSelected = gm.cellSelected;
        // resetTargeting unsubscribes the hover handlers and destroys the line, and
        // cardIsTargeting subscribes and creates them again; keeping this pair together stops
        // handlers from being added twice and the line from being used after Destroy.
        resetTargeting(); //remove old stuff
        cardIsTargeting(); //add new stuff
        if (cellSelected != null)
        {
            // The cell under the pointer was captured before the reset; replaying its
            // pointer-enter makes hover feedback recompute against the new actor without waiting
            // for the pointer to move.
            cellSelected.OnPointerEnter(null);
        }
        

        // Projects the card's heat cost onto the ship in the event's Current field.
        card.setHetCostProjected(e.Current);
        
        //trigger refreshes
        targetFromShip(gm.shipSelectionManager.currentShip);
        
        //update artifact panels to reflect current state
        PopulateActiveArtifacts();
    }

    /// <summary>
    /// Lazily built list of reachable enemies for gamepad cycling; null means rebuild on the next
    /// getNextPossibleTarget call, and every session start or teardown sets it back to null.
    /// </summary>
    protected List<Unit> possibleTargetUnits;

    /// <summary>
    /// Position in possibleTargetUnits of the last target returned to the gamepad cursor.
    /// </summary>
    protected int targetsIndex;

    /// <summary>
    /// The first call after a reset builds the list and returns its first entry; later calls step
    /// round it with wraparound. For example with three targets and index 2, (2 + 1) % 3 gives 0,
    /// back to the first. If the built list is empty every call returns null until the list is
    /// reset. actorUnit must be set because the list is built from its cell.
    /// </summary>
    public virtual GameObject getNextPossibleTarget()
    {
        //called from gamepad cursor script
        //is used to control next target using gamepad
        
        //if empty, populate list of possible targets using the current card
        if (possibleTargetUnits == null)
        {
            // Only enemies standing in the actor's highlight area and with currentArmor above 0
            // are candidates; null entries are filtered first.
            var attackableCells = getHighlightCells(actorUnit.Cell);

            possibleTargetUnits = cellGrid.GetPlayerEnemyUnits()
                .Where(x => x != null && attackableCells.Contains(x.Cell) && x.currentArmor > 0).ToList();

            // An empty list is kept rather than reset to null, so later calls take the empty check
            // below and skip the rebuild.
            if (possibleTargetUnits.Count == 0)
            {
                return null;
            }

            targetsIndex = 0;

            return possibleTargetUnits[0].gameObject;
        }

        //if not empty, 
        if (possibleTargetUnits.Count == 0)
        {
            return null;
        }

        // The count is read on every step, so the modulo stays valid as long as the list is not
        // changed between calls.
        targetsIndex = (targetsIndex + 1) % possibleTargetUnits.Count;

        return possibleTargetUnits[targetsIndex].gameObject;
    }
    
    /// <summary>
    /// The per-turn override wins: with fovTargetingDisabledForATurn set this returns false even
    /// when fovTargeting is true.
    /// </summary>
    public bool isFovEnabled()
    {
        if (fovTargetingDisabledForATurn)
        {
            return false;
        }
        return fovTargeting;
    }
    
    /// <summary>
    /// Returns the cells within the card's base range of originCell, with line of sight applied
    /// when field of view is on, plus the cell of every enemy that targetInRange accepts. Enemies
    /// are tested against the range the card reports for that enemy, so a target can be reachable
    /// even when its cell lies outside the base radius.
    /// </summary>
    public virtual List<Cell> getHighlightCells(Cell originCell)
    {
        // The origin cell is cast to Hexagon, so this only works on hex grids.
        var cells = ((Hexagon)originCell).GetCellsInRadius(originCell, cellGrid.Cells, card.getRange(), isFovEnabled());

        // An enemy's cell is added without a duplicate check, so it can appear twice; callers only
        // use Contains and highlight calls on the result.
        foreach (var enemyUnit in cellGrid.GetPlayerEnemyUnits())
        {
            if (targetInRange(originCell, enemyUnit))
            {
                cells.Add(enemyUnit.Cell);
            }
        }
        return cells;
    }

    /// <summary>
    /// A unit counts as in range when its hex distance is at most the card's range for that unit;
    /// for example with range 3, a unit 3 hexes away passes and one 4 away fails.
    /// </summary>
    public bool targetInRange(Cell originCell, Unit t)
    {
        if (originCell.GetDistance(t.Cell) <= card.getRange((BaseUnit)t))
        {
            // With field of view on, a unit within range still fails unless the origin has line of
            // sight to its cell.
            return isFovEnabled() ? ((Hexagon)originCell).inLineOfSight(t.Cell) : true;
        }

        return false;
    }

    /// <summary>
    /// Drops the chosen actor and target and undoes the highlight drawn around the previously
    /// selected unit. It returns early outside a session or when the game manager has no previous
    /// selection, since the area to clear is computed from that unit's cell.
    /// </summary>
    public virtual void unitDeselected(object sender, EventArgs e)
    {
        if (!isTargeting)
        {
            return;
        }

        if (gm.unitPreviouslySelected == null)
        {
            return;
        }

        resetArtifactsPanel();
        
        StopProjection();

        // The actor is cleared before card stats are recomputed so the modified stats no longer
        // reflect it.
        actorUnit = null;
        targetedUnit = null;
        card.setModifiedStats(gm.shipSelectionManager.currentShip);
        // The area is recomputed from the previous unit's cell because deHighlightArea needs the
        // same cell list that highlightArea was given.
        var attackableCells = getHighlightCells(gm.unitPreviouslySelected.Cell);
        gm.unitPreviouslySelected.Cell.deHighlightArea(attackableCells);
        targetLine.setRedLine();
        targetArrow.GetComponent<TargetingArrow>().redArrow();
        cursor.setActionNotPossibile();
        if (unitSelectCursorInst != null)
        {
            unitSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        if (targetSelectCursorInst != null)
        {
            targetSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        StopProjection();

        //Unmark
        foreach (var cell in cellGrid.Cells)
        {
            cell.UnMark();
        }

        var ships = cellGrid.GetPlayerShipUnits();
        foreach (var ship in ships)
        {
            ((BaseUnit)ship).heatProgressBar.updateBar(((BaseUnit)ship).currentHeat, ((BaseUnit)ship).getHeatCapacity(), 0);
        }
    }
   
    /// <summary>
    /// Shows the card's reach around the clicked unit; disabled units and clicks outside a session
    /// draw nothing.
    /// </summary>
    public void unitClicked(object sender, EventArgs e)
    {
        if (!isTargeting)
        {
            return;
        }

        if (gm.unitSelected == null)
        {
            return;
        }

        if (gm.unitSelected.disabledThisCombat)
        {
            return;
        }

        card.setModifiedStats(gm.shipSelectionManager.currentShip);
        var attackableCells = getHighlightCells(gm.unitSelected.Cell);
        gm.unitSelected.Cell.highlightArea(attackableCells);
    }

    /// <summary>
    /// Feedback is first set to the rejected state and only turned green after every check passes,
    /// so any early return leaves a red line, red arrow and no-action cursor. A unit becomes the
    /// actor only if it is a player ship that is not disabled, can afford the heat, meets the
    /// card's condition and is allowed to act.
    /// </summary>
    public virtual void unitSelected(object sender, EventArgs e)
    {
        // Reset to the rejected look before any guard runs.
        cursor.setActionNotPossibile();
        targetLine.setRedLine();
        targetArrow.GetComponent<TargetingArrow>().redArrow();

        if (!isTargeting)
        {
            return;
        }

        if (gm.unitSelected == null)
        {
            return;
        }

        // Enemy units and ships disabled for this combat cannot act, so selecting one leaves the
        // red state.
        if (gm.unitSelected.disabledThisCombat || !gm.unitSelected.IsPlayerShip())
        {
            return;
        }

        if (!card.canAffordHeat(gm.unitSelected))
        {
            return;
        }

        if (!card.isCardConditionSatisfied(gm.unitSelected))
        {
            return;
        }

        if (!card.unitCanAct(gm.unitSelected))
        {
            return;
        }

        // The actor is set before setModifiedStats so stats and the highlight below are computed
        // from this ship.
        actorUnit = gm.unitSelected;
        cursor.setActionPossibile(gm.unitSelected.Cell);
        card.setModifiedStats(gm.shipSelectionManager.currentShip);
        
        targetLine.setGreenLine();
        targetArrow.GetComponent<TargetingArrow>().greenArrow();
        if (unitSelectCursorInst != null)
        {
            unitSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        SoundEffectManager.instance.targetFriendly();
        // A previous selection cursor is retired through its Animator's die trigger rather than
        // destroyed here before the new one is spawned at the actor.
        unitSelectCursorInst =
            Instantiate(unitSelectPrefab, actorUnit.transform.position,
                Quaternion.identity);

        var attackableCells = getHighlightCells(gm.unitSelected.Cell);
        gm.unitSelected.Cell.highlightArea(attackableCells);
        

        // Shows how much heat this card would cost the selected ship.
        card.setHetCostProjected(gm.unitSelected);
    }

    /// <summary>
    /// Handles hovering a unit: shows whether the card can reach it, and if so projects the damage
    /// and shield the play would cause and refreshes the artifact panels. Hovering the actor
    /// itself, a disabled unit or anything out of the actor's reach keeps the red state. With no
    /// actor yet the range check is skipped.
    /// </summary>
    public virtual void targetHovering(object sender, EventArgs e)
    {
        // Starts from the rejected state so every early return below leaves red feedback.
        cursor.setActionNotPossibile();
        targetLine.setRedLine();
        targetArrow.GetComponent<TargetingArrow>().redArrow();

        if (!isTargeting)
        {
            return;
        }

        if (gm.unitSelected == null)
        {
            return;
        }

        if (gm.unitSelected.disabledThisCombat)
        {
            return;
        }

        // The actor cannot be its own target in this handler.
        if (gm.unitSelected == actorUnit)
        {
            return;
        }

        // Range is checked only when an actor exists; cellInRange recomputes the actor's highlight
        // area each time.
        if (actorUnit && !cellInRange(gm.unitSelected.Cell))
        {
            return;
        }

        cursor.setActionPossibile(gm.unitSelected.Cell);
        targetLine.setGreenLine();
        targetArrow.GetComponent<TargetingArrow>().greenArrow();
        targetedUnit = gm.unitSelected;
        card.setModifiedStats(gm.shipSelectionManager.currentShip);

        if (targetSelectCursorInst != null)
        {
            targetSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        // Projections left by the previously hovered unit are cleared before new ones are drawn.
        StopProjection();

        SoundEffectManager.instance.targetEnemy();
        // Cards with a custom dry run can affect several units; each entry with nonzero damage is
        // run through the unit's defense dry run so the projection shows damage after defenses,
        // and each nonzero shield entry is projected too.
        if (card.CustomProjectionEnabled)
        {
            var projectionStats = card.GetCustomDryRun(actorUnit, targetedUnit);
            foreach (var stat in projectionStats)
            {
                if (stat.Damage != 0)
                {
                    var attackStats = stat.Unit.DefendHandlerDryRun(this.actorUnit, stat.Damage, card, stat.TrueDamage);
                    stat.Unit.EnableProjectionOnUnit(attackStats);
                }
                if (stat.Shield != 0)
                {
                    var defenseStats = targetedUnit.DefenseProjectionDryRun(stat.Shield, 0);
                    stat.Unit.EnableProjectionOnUnit(null, defenseStats);
                }
            }
        }
        else
        {
            // Default cards: damage is projected on the hovered target and shield on the actor,
            // and zero values project nothing.
            var projectedDamage = card.GetAttackDamageDryRun(actorUnit, targetedUnit);
            if (projectedDamage != 0)
            {
                var attackStats = targetedUnit.DefendHandlerDryRun(this.actorUnit, projectedDamage, card, false);
                targetedUnit.EnableProjectionOnUnit(attackStats);
            }
	        
            var projectedShield = card.GetShieldDryRun(actorUnit);
            if (projectedShield != 0)
            {
                var defenseStats = actorUnit.DefenseProjectionDryRun(projectedShield, 0);
                actorUnit.EnableProjectionOnUnit(null, defenseStats);
            }
        }

        // The glow shows whether the card's condition holds while it is still in hand; the same
        // check runs in targetStoppedHovering and cardIsTargeting.
        if (card.ConditionMet() && card.IsInHand())
        {
            card.Glow();
        }
        else
        {
            card.DeGlow();
        }

        // A new target cursor is spawned on each hover; the previous one was sent its die trigger
        // above.
        targetSelectCursorInst =
            Instantiate(targetSelectPrefab, gm.unitSelected.transform.position, Quaternion.identity);
        
        //update artifact panels to reflect any changes to projection
        resetArtifactsPanel();
        PopulateActiveArtifacts();
    }

    /// <summary>
    /// Visual cleanup (red feedback, target cursor, projections, glow) runs even outside a session;
    /// the target and artifact state are only reset while a session is open.
    /// </summary>
    public virtual void targetStoppedHovering(object sender, EventArgs e)
    {
        targetLine.setRedLine();
        cursor.setActionNotPossibile();
        targetArrow.GetComponent<TargetingArrow>().redArrow();
        if (targetSelectCursorInst != null)
        {
            targetSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        StopProjection();
        if (card.ConditionMet() && card.IsInHand())
        {
            card.Glow();
        }
        else
        {
            card.DeGlow();
        }

        // Outside a session there is no target or panel state to rebuild.
        if (!isTargeting)
        {
            return;
        }

        targetedUnit = null;
        card.setModifiedStats(gm.shipSelectionManager.currentShip);

        resetArtifactsPanel();
        PopulateActiveArtifacts();
    }

    /// <summary>
    /// Clears the actor and target and the game manager's global selection, so a freshly drawn card
    /// starts with no actor chosen.
    /// </summary>
    public void onCardDrawn(object sender, EventArgs e)
    {
        actorSelected = false;
        actorUnit = null;
        targetedUnit = null;
        // Clearing gm.unitSelected here also affects every other component that reads the shared
        // selection.
        gm.unitSelected = null;
        isTargetingFromShip = false;
    }

    /// <summary>
    /// Opens a targeting session: builds a fresh target line, blocks other cards, preselects the
    /// current ship as actor through targetFromShip, subscribes the hover handlers, highlights the
    /// reach and projects heat and artifacts, then raises OnTargetingStarted. Each call
    /// instantiates a new line and adds the handlers again, so a session must be torn down by
    /// resetTargeting or targetingIsCancelled before it is reopened.
    /// </summary>
    public virtual void cardIsTargeting()
    {
        gm.setHighlightCard(card);
        // Forces getNextPossibleTarget to rebuild its list for this session.
        possibleTargetUnits = null;

        targetLine = Instantiate(targetLineGamePrefab, new Vector3(2000, 2000, 2000), Quaternion.identity).GetComponent<TargetingLine>();
        // Damage targeting starts the line at the card's top anchor and shows the cursor; other
        // cards hide the cursor and start the line at the card's position until targetFromShip
        // moves it to the ship.
        if (damageTargeting)
        {
            targetLine.setStartPos(new Vector2(card.cardTopAnchor.transform.position.x, card.cardTopAnchor.transform.position.y));
            targetLine.startTrans = card.cardTopAnchor.transform;
            lineRendererFollowMouse = true;
            targetLine.gameObject.SetActive(true);
            cursor.gameObject.SetActive(true);
            cursor.setDefault();
            targetLine.setRedLine();
            cursor.gameObject.SetActive(true);
            cursor.setDefault();
        }
        else
        {
            cursor.gameObject.SetActive(false);
            cursor.setDefault();
            lineRendererFollowMouse = true;
            targetLine.setRedLine();
            targetLine.setStartPos(new Vector2(card.transform.position.x, card.transform.position.y));
        }


        if (card.ConditionMet() && card.IsInHand())
        {
            card.Glow();
        }
        else
        {
            card.DeGlow();
        }

        // These flags are shared with the grid and game manager so other systems know a card is
        // being aimed.
        cellGrid.isTargeting = true;
        gm.cardManager.disableCardsInteraction();
        isTargeting = true;
        gm.cardCurrentlyTargeting = true;
        gm.cardCurrentlyTargetingObj = card;
        cardFollow.Target = cardPlayingLocationLeft;
        // Called before the hover handlers are subscribed; it re-anchors the line at the current
        // ship and makes that ship the actor.
        targetFromShip(gm.shipSelectionManager.currentShip);

        // Pairs with the removals in resetTargeting, targetingIsCancelled and targetingIsDone.
        gm.UnitSelected += targetHovering;
        gm.unitDeselected += targetStoppedHovering;

        // The highlight is drawn from the current ship's cell, which targetFromShip just made the
        // actor.
        List<Cell> cells = getHighlightCells(gm.shipSelectionManager.currentShip.Cell);
        gm.shipSelectionManager.currentShip.Cell.highlightArea(cells);

        card.setHetCostProjected(gm.shipSelectionManager.currentShip);
        
        PopulateActiveArtifacts();
        
        // Raised after the session state is fully set, so listeners see isTargeting true.
        OnTargetingStarted?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnCellHighlighted(object sender, EventArgs e)
    {
        
    }

    /// <summary>
    /// Commits the pick under the cursor through playOnUnit and, only when a card was actually
    /// played, tears down the line, cursor, marks, cursors and projections. The one-turn
    /// field-of-view override is cleared whether or not the play succeeded. When playOnUnit only
    /// picks an actor it returns false, and the session stays open.
    /// </summary>
    public virtual void targetSelected()
    {
        if (isTargeting)
        {
            //Target the unit
            var targetFound = playOnUnit(gm.unitSelected);
            // Cleared on every attempt, so an override lasts until the next targetSelected call.
            fovTargetingDisabledForATurn = false;
            // playOnUnit has already cleared isTargeting and re-enabled cards on success; this
            // block removes the visuals.
            if (targetFound)
            {
                lineRendererFollowMouse = false;
                Destroy(targetLine.gameObject);
                cursor.gameObject.SetActive(false);

                cellGrid.SetTargetingToFalse();
                cardFollow.Target = null;
                //Unmark
                foreach (var cell in cellGrid.Cells)
                {
                    cell.UnMark();
                }

                if (unitSelectCursorInst != null)
                {
                    unitSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
                }

                if (targetSelectCursorInst != null)
                {
                    targetSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
                }

                StopProjection();

                resetArtifactsPanel();
                card.DeGlow();
                card.cardStoppedTargeting();
            }
        }
    }

    /// <summary>
    /// Ends a session after it has finished; unlike targetingIsCancelled it leaves the target line
    /// and cursor in place, keeps actorUnit (only zeroing its AttackRange) and does not restore
    /// card positions.
    /// </summary>
    protected virtual void targetingIsDone()
    {
        isTargeting = false;
        cardFollow.Target = null;
        isTargetingFromShip = false;

        cellGrid.SetTargetingToFalse();
        cellGrid.isAOETargeting = false;
        
        targetsIndex = 0;
        possibleTargetUnits = null;
        
        resetArtifactsPanel();
        targetArrow.GetComponent<TargetingArrow>().deactivate();

        var enemies = cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer);
        
        timeMouseHeld = 0;
		mouseClickStopped = false;


        if(unitSelectCursorInst != null){
            unitSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }
        if(targetSelectCursorInst != null) {
            targetSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        StopProjection();
        
        card.DeGlow();
        foreach (var unit in enemies)
        {
            unit.UnMark();
        }

        foreach (var unit in cellGrid.GetCurrentPlayerUnits())
        {
            unit.UnMark();
            unit.MarkAsFriendly();
        }

        targetedUnit = null;
        // Zeroing AttackRange removes the range value targetFromShip set on the unit.
        if (actorUnit)
        {
            actorUnit.AttackRange = 0;
        }

        gm.cardManager.enableCardsInteraction();
        gm.unitDeselected -= unitDeselected;
        gm.UnitClicked -= unitClicked;
        gm.UnitSelected -= unitSelected;
        gm.UnitSelected -= targetHovering;
        gm.unitDeselected -= targetStoppedHovering;
        cellGrid.OnCellHighlightedEvent -= OnCellHighlighted;
        card.setHighlightCard(false);
        card.cardStoppedTargeting();
        // Explicit bool conversion uses Unity's object truth test, so a destroyed unit counts as
        // absent.
        if ((bool)gm.unitSelected)
        {
            var attackableCells = getHighlightCells(gm.unitSelected.Cell);
            gm.unitSelected.Cell.deHighlightArea(attackableCells);
        }

        // Tints are reset on a snapshot of all units, and null entries are skipped.
        var units = cellGrid.GetAllUnits().ToArray();
        foreach (var unit in units)
        {
            if (unit != null)
            {
                unit.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
                unit.dimmed = false;
            }
        }

        // Raised before AOE hex highlights are cleared, so listeners run while those highlights
        // are still showing.
        OnTargetingStopped?.Invoke(this, EventArgs.Empty);
        var cells = gm.cellGridManager.Cells;
        foreach (var cell in cells)
        {
            ((HOMMHex)cell).deactivateAOEHilight();
        }
    }

    /// <summary>
    /// Public entry point for cancelling; does nothing if no session is open.
    /// </summary>
    public void endTargeting()
    {
        targetingIsCancelled();
    }
    
    /// <summary>
    /// Soft reset used between ship switches: clears target cycling, line, cursors, marks,
    /// projections, the actor and subscriptions, but leaves isTargeting true and other cards still
    /// blocked. The target line is destroyed, so cardIsTargeting must run before anything touches
    /// targetLine again, as onNewShipSelected does.
    /// </summary>
    public void resetTargeting()
    {
        //soft canceling
        targetsIndex = 0;
        possibleTargetUnits = null;

        timeMouseHeld = 0;
		mouseClickStopped = false;

        targetArrow.GetComponent<TargetingArrow>().deactivate();
        // Destroy only takes effect at the end of the frame, but the reference still points at the
        // dying line until cardIsTargeting replaces it.
        Destroy(targetLine.gameObject);
        gm.cellGridManager.AOETargeting = null;

        if (unitSelectCursorInst != null)
        {
            unitSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        StopProjection();

        var enemies = cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer);
        card.DeGlow();
        foreach (var unit in enemies)
        {
            unit.UnMark();
        }

        foreach (var unit in cellGrid.GetCurrentPlayerUnits())
        {
            unit.UnMark();
            unit.MarkAsFriendly();
        }

        // The actor is dropped so cardIsTargeting can choose it again through targetFromShip.
        if (actorUnit != null)
        {
            actorUnit.AttackRange = 0;
            actorSelected = false;
            actorUnit = null;
        }

        // Removing a handler that is not subscribed is a no-op for C# delegates, so every handler
        // is removed without tracking which were added.
        gm.unitDeselected -= unitDeselected;
        gm.UnitClicked -= unitClicked;
        gm.UnitSelected -= unitSelected;
        gm.UnitSelected -= targetHovering;
        gm.unitDeselected -= targetStoppedHovering;
        cellGrid.OnCellHighlightedEvent -= OnCellHighlighted;


        foreach (var cell in cellGrid.Cells)
        {
            cell.UnMark();
        }

        // Uses the current card range to rebuild the area that was highlighted so it can be
        // cleared.
        if ((bool)gm.unitSelected)
        {
            var attackableCells = getHighlightCells(gm.unitSelected.Cell);
            gm.unitSelected.Cell.deHighlightArea(attackableCells);
        }

        var ships = cellGrid.GetPlayerShipUnits();
        foreach (var ship in ships)
        {
            ((BaseUnit)ship).heatProgressBar.updateBar(((BaseUnit)ship).currentHeat, ((BaseUnit)ship).getHeatCapacity(), 0);
        }

        resetArtifactsPanel();
    }

    /// <summary>
    /// Full cancel, reached by right-click in Update or by endTargeting: ends the session, destroys
    /// the line, restores every mark, tint, heat bar and card position, and raises
    /// OnTargetingStopped.
    /// </summary>
    protected virtual void targetingIsCancelled()
    {
        // The guard makes repeated cancels harmless; without it a second call would destroy the
        // already destroyed line again and raise OnTargetingStopped twice.
        if (!isTargeting)
        {
            return;
        }
        isTargeting = false;
        isTargetingFromShip = false;
        lineRendererFollowMouse = false;

        cardFollow.Target = null;

        cellGrid.SetTargetingToFalse();
        cellGrid.isAOETargeting = false;

        resetArtifactsPanel();

        targetsIndex = 0;
        possibleTargetUnits = null;

        timeMouseHeld = 0;
		mouseClickStopped = false;

        targetArrow.GetComponent<TargetingArrow>().deactivate();
        // The line is destroyed and its reference kept; cardIsTargeting creates a new one.
        Destroy(targetLine.gameObject);
        cursor.gameObject.SetActive(false);
        gm.cellGridManager.AOETargeting = null;

        if (unitSelectCursorInst != null)
        {
            unitSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        if (targetSelectCursorInst != null)
        {
            targetSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        StopProjection();

        var enemies = cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer);

        card.DeGlow();
        foreach (var unit in enemies)
        {
            unit.UnMark();
        }

        foreach (var unit in cellGrid.GetCurrentPlayerUnits())
        {
            unit.UnMark();
            unit.MarkAsFriendly();
        }

        targetedUnit = null;
        if (actorUnit)
        {
            actorUnit.AttackRange = 0;
            actorSelected = false;
            actorUnit = null;
        }

        gm.cardManager.enableCardsInteraction();
        gm.unitDeselected -= unitDeselected;
        gm.UnitClicked -= unitClicked;
        gm.UnitSelected -= unitSelected;
        gm.UnitSelected -= targetHovering;
        gm.unitDeselected -= targetStoppedHovering;

        cellGrid.OnCellHighlightedEvent -= OnCellHighlighted;
        GetComponent<MMFollowTarget>().Target = null;
        card.setHighlightCard(false);
        // Returns the card from the side playing location to its normal place, since cardFollow no
        // longer has a target.
        gm.SetCardPositions();
        // Stats are recomputed after the actor and target are cleared so the card shows values
        // without them.
        card.setModifiedStats(gm.shipSelectionManager.currentShip);
        card.cardStoppedTargeting();
        //highlight cell back to original
        foreach (var cell in cellGrid.Cells)
        {
            cell.UnMark();
        }

        if ((bool)gm.unitSelected)
        {
            var attackableCells = getHighlightCells(gm.unitSelected.Cell);
            gm.unitSelected.Cell.deHighlightArea(attackableCells);
        }

        var ships = cellGrid.GetPlayerShipUnits();
        foreach (var ship in ships)
        {
            ((BaseUnit)ship).heatProgressBar.updateBar(((BaseUnit)ship).currentHeat, ((BaseUnit)ship).getHeatCapacity(), 0);
        }

        resetArtifactsPanel();
        
        var units = cellGrid.GetAllUnits();
        foreach (var unit in units)
        {
            unit.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
            unit.dimmed = false;
        }

        OnTargetingStopped?.Invoke(this, EventArgs.Empty);
        var cells = gm.cellGridManager.Cells;
        foreach (var cell in cells)
        {
            ((HOMMHex)cell).deactivateAOEHilight();
        }
    }

    /// <summary>
    /// True only when an actor is set and the cell is inside its highlight area; the whole area is
    /// recomputed on each call.
    /// </summary>
    public bool cellInRange(Cell cell)
    {
        // Unity's implicit bool check on actorUnit returns false for a missing or destroyed actor
        // before the area is computed.
        return actorUnit && getHighlightCells(actorUnit.Cell).Contains(cell);
    }

    /// <summary>
    /// Makes unit the actor: re-anchors the line at it, sets its AttackRange to the card's range,
    /// restores friendly marks, and greys every unit outside reach. It then drops the actor-picking
    /// handlers, since the actor is now chosen.
    /// </summary>
    public void targetFromShip(BaseUnit unit)
    {
        // Moves the line start to this ship before actorUnit changes.
        targetShipFromShip(unit, GameManager.TargetType.All);
        actorUnit = unit;
        actorSelected = true;
        // The unit's AttackRange is given the card's base range; teardown sets it back to 0.
        actorUnit.AttackRange = card.getRange();
        var cells = getHighlightCells(gm.shipSelectionManager.currentShip.Cell);
        cellGrid.isTargeting = true;
        foreach (var unit2 in cellGrid.GetCurrentPlayerUnits())
        {
            unit2.UnMark();
            unit2.MarkAsFriendly();
        }

        var enemies = cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer);

        var units = cellGrid.GetAllUnits().ToArray();
        // Each unit other than the actor outside reach gets a dark grey tint and dimmed set; all
        // other units are reset to white. cellInRange runs once per unit, each time rebuilding the
        // highlight area.
        foreach (var unit3 in units)
        {
            // The actor stays untinted even if its own cell is not in its highlight area.
            if (!cellInRange(unit3.Cell) && unit3 != unit)
            {
                unit3.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(0.22f, 0.22f, 0.22f));
                unit3.dimmed = true;
            }
            else
            {
                unit3.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
                unit3.dimmed = false;
            }
        }

        // These handlers belong to the actor-picking phase; the hover handlers stay subscribed.
        gm.unitDeselected -= unitDeselected;
        gm.UnitClicked -= unitClicked;
        gm.UnitSelected -= unitSelected;
        cellGrid.OnCellHighlightedEvent -= OnCellHighlighted;
    }

    /// <summary>
    /// Returns true only when the card is played. For a null or disabled unit it clears projections
    /// and returns false. With no actor chosen, clicking a player-0 unit that can pay heat, act and
    /// meet the condition makes it the actor and also returns false, keeping the session open.
    /// Otherwise the card is played if the unit is in range, the current selection is not the actor
    /// and the actor passes the same three checks.
    /// </summary>
    public virtual bool playOnUnit(BaseUnit unit)
    {
        if (unit != null && !unit.disabledThisCombat)
        {
            // Actor picking: a failed check on the clicked ship is treated as an invalid target.
            if (!actorSelected && unit.PlayerNumber == 0)
            {
                if (card.canAffordHeat(unit) && card.unitCanAct(unit) && card.isCardConditionSatisfied(unit))
                {
                    targetFromShip(unit);
                    // False here keeps targetSelected from tearing down the session.
                    return false;
                }
                else
                {
                    invalidTarget();
                    return false;
                }
            }
            else if (cellInRange(unit.Cell) && gm.unitSelected != actorUnit && card.canAffordHeat(actorUnit) &&
                     card.unitCanAct(actorUnit) && card.isCardConditionSatisfied(actorUnit))
            {
                // The target is set before cardAction runs, since card effects read targetedUnit.
                targetedUnit = unit;
                card.cardAction();
                card.cardPlayedAnimation();
                gm.setCardsPlayableState();
                isTargeting = false;
                gm.cardManager.enableCardsInteraction();
                var enemies = cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer);
                foreach (var unitEnemy in enemies)
                {
                    unitEnemy.UnMark();
                }

                foreach (var unit2 in cellGrid.GetCurrentPlayerUnits())
                {
                    unit2.UnMark();
                    unit2.MarkAsFriendly();
                }

                var units = cellGrid.GetAllUnits().ToArray();
                foreach (var unit3 in units)
                {
                    unit3.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
                    unit3.dimmed = false;
                }

                return true;
            }
            else
            {
                // Both barks can play on one failed click, each attached to the current ship; a
                // range failure plays no bark.
                if (!card.canAffordHeat(actorUnit))
                {
                    PixelCrushers.DialogueSystem.DialogueManager.Bark("Barks/HeatUnavailable",
                        gm.shipSelectionManager.currentShip.transform);
                }

                // The condition check is separate from the heat check above, so each reason is
                // reported on its own.
                if (!card.isCardConditionSatisfied(actorUnit))
                {
                    PixelCrushers.DialogueSystem.DialogueManager.Bark("Barks/ConditionNotMet",
                        gm.shipSelectionManager.currentShip.transform);
                }

                invalidTarget();
                return false;
            }
        }
        else
        {
            // A null or disabled unit rejects the click without any bark.
            invalidTarget();
            return false;
        }
    }

    /// <summary>
    /// Base rejection only clears projections; subclasses can override it to add feedback.
    /// </summary>
    public virtual void invalidTarget()
    {
        StopProjection();
    }

    /// <summary>
    /// Keeps units strictly closer than radius; for example with radius 2, units at distances 0 and
    /// 1 are kept and one at distance 2 is dropped, unlike targetInRange which accepts equality.
    /// </summary>
    public List<Unit> filterUnitsInRange(Unit fromUnit, List<Unit> unitList, int radius)
    {
        var filteredUnits = new List<Unit>();
        foreach (var unit in unitList)
        {
            var dist = fromUnit.Cell.GetDistance(unit.Cell);
            // A list is always returned, empty when nothing qualifies.
            if (dist < radius)
            {
                filteredUnits.Add(unit);
            }
        }

        return filteredUnits;
    }

    /// <summary>
    /// Sets isTargetingFromShip and starts the line at the ship's position with a red colour and
    /// visible cursor, so Update hides the card arrow from then on.
    /// </summary>
    public virtual void targetShipFromShip(BaseUnit unit, GameManager.TargetType targetType = GameManager.TargetType.All)
    {
        
        activateTargetLineColor();
        isTargetingFromShip = true;
        targetLine.setStartPos(new Vector2(unit.transform.position.x, unit.transform.position.y));
        lineRendererFollowMouse = true;
        targetLine.gameObject.SetActive(true);
        cursor.gameObject.SetActive(true);
        cursor.setDefault();
        targetLine.setRedLine();
    }

    public virtual void activateTargetLineColor()
    {
        targetLine.setRedLine();
        targetArrow.GetComponent<TargetingArrow>().redArrow();
    }

    /// <summary>
    /// Checks which half of the screen the pointer is in; under the Gamepad control scheme the
    /// virtual mouse position is read instead of the hardware mouse.
    /// </summary>
    protected bool TopHalf()
    {
        // The scheme name is compared as an exact string, so any other scheme falls back to the
        // hardware mouse.
        if (gamepadCursor.playerInput.currentControlScheme == "Gamepad")
        {
            return gamepadCursor.virtualMouse.position.ReadValue().y > Screen.height / 2f;
        }
        else
        {
            return Mouse.current.position.ReadValue().y > Screen.height / 2f;
        }
    }
    
    /// <summary>
    /// Compares the pointer x to half the screen width; for example on a 1920-pixel-wide screen, x
    /// of 961 counts as the right half and 960 does not.
    /// </summary>
    protected bool RightHalf()
    {
        if (gamepadCursor.playerInput.currentControlScheme == "Gamepad")
        {
            return gamepadCursor.virtualMouse.position.ReadValue().x > Screen.width / 2f;
        }
        else
        {
            return Mouse.current.position.ReadValue().x > Screen.width / 2f;
        }
    }

    /// <summary>
    /// Runs per frame during a session: shows the card-anchored arrow only when aiming from the
    /// card itself, parks the card on the side opposite the pointer, cancels on right-click and
    /// records left-button hold time and release.
    /// </summary>
    public virtual void Update()
    {
        if (isTargeting)
        {
            // Ship-anchored or damage targeting draws its own line, so the arrow is hidden then.
            if (!isTargetingFromShip && !damageTargeting)
            {
                targetArrow.GetComponent<TargetingArrow>().activate();
                targetArrow.GetComponent<TargetingArrow>().followObject = card.cardTopAnchor;
            }
            else
            {
                targetArrow.GetComponent<TargetingArrow>().deactivate();
            }
            // A pointer in the right half moves the card to the left playing location and vice
            // versa, keeping the card away from the pointer.
            if (RightHalf())
            {
                cardFollow.Target = cardPlayingLocationLeft;
            }
            else
            {
                cardFollow.Target = cardPlayingLocationRight;
            }

            // Right-click cancels; the following hold and release checks still run this frame but
            // only touch the timing fields.
            if (Mouse.current.rightButton.wasPressedThisFrame)
            {
                targetingIsCancelled();
            }

            // timeMouseHeld grows by frame time while the left button is held, counting seconds of
            // hold during the session.
            if (Mouse.current.leftButton.isPressed)
            {
                timeMouseHeld += Time.deltaTime;
            }

            // Latches true on release and stays true until a teardown method resets it.
            if (Mouse.current.leftButton.wasReleasedThisFrame)
            {
                mouseClickStopped = true;
            }
        }
    }

    /// <summary>
    /// Kinds of targeting a card can report through getTargetingType.
    /// </summary>
    public enum TargetingType
    {
        shipToTarget,
        self,
        board,
        AOE,
        hex,
        /// <summary>
        /// An alias with the same underlying value as self, so both names compare equal.
        /// </summary>
        ACTORUNIT = self // the card acts on its actor unit
    }

    /// <summary>
    /// Projects outcomes for an area of cells. Custom cards get a single dry run over all cells.
    /// Default cards get each unit on those cells projected with the card's damage against it after
    /// its defenses, plus the card's shield on the actor.
    /// </summary>
    public void StartProjection(List<Cell> highlightCells)
    {
        // The custom branch returns early so the per-unit loop below never runs for such cards.
        if (card.CustomProjectionEnabled)
        {
            var dryRun = card.GetAttackDamageDryRun(this.actorUnit, targetedUnit, highlightCells);
            foreach (var stat in dryRun)
            {
                if (stat.Damage != 0)
                {
                    var attackStats = stat.Unit.DefendHandlerDryRun(this.actorUnit, stat.Damage, card, stat.TrueDamage);
                    stat.Unit.EnableProjectionOnUnit(attackStats);
                }
                if (stat.Shield != 0)
                {
                    var defenseStats = stat.Unit.DefenseProjectionDryRun(stat.Shield, 0);
                    stat.Unit.EnableProjectionOnUnit(null, defenseStats);
                }
            }
            return;
        }
        
        // Each unit on each cell is cast to BaseUnit, so every unit standing in the area must be
        // one.
        foreach (var cell in highlightCells)
        {
            foreach (var unit in cell.GetCurrentUnits())
            {
                var hitBaseUnit = (BaseUnit)unit;
                var projectedDamage = card.GetAttackDamageDryRun(this.actorUnit, unit);
                if (projectedDamage != 0)
                {
                    var attackStats = unit.DefendHandlerDryRun(this.actorUnit, projectedDamage, card, false);
                    hitBaseUnit.EnableProjectionOnUnit(attackStats);
                }
		        
                // The shield is projected onto the actor once per unit found in the area, each
                // time with the same value.
                var projectedShield = card.GetShieldDryRun(actorUnit);
                if (projectedShield != 0)
                {
                    var defenseStats = actorUnit.DefenseProjectionDryRun(projectedShield, 0);
                    actorUnit.EnableProjectionOnUnit(null, defenseStats);
                }
            }
        }
    }

    /// <summary>
    /// Clears damage and shield projections from every unit on the grid; most handlers call it
    /// before drawing new projections so old numbers do not linger.
    /// </summary>
    public void StopProjection()
    {
        foreach (var unit in cellGrid.GetAllUnits())
        {
            var baseUnit = (BaseUnit)unit;
            // A null entry casts to null and is skipped rather than reset.
            if (baseUnit == null)
            {
                continue;
            }
            baseUnit.ResetProjection();
        }
    }
    
    /// <summary>
    /// Default targeting from a ship to a target unit; subclasses override it.
    /// </summary>
    public virtual TargetingType getTargetingType()
    {
        return TargetingType.shipToTarget;
    }

    
    
    //targeting script implementations
    List<NavigationManager.SceneEnums> targetingDisabledScenes = new()
    {
        NavigationManager.SceneEnums.CardStore,
        NavigationManager.SceneEnums.ShipStore,
        NavigationManager.SceneEnums.RandomEncounter,
        NavigationManager.SceneEnums.Intro,
        NavigationManager.SceneEnums.WormholeChoices,
        NavigationManager.SceneEnums.MenuScreen,
        NavigationManager.SceneEnums.ResearchCenter
    };

    /// <summary>
    /// timeMouseHeld and mouseClickStopped are written in Update and zeroed or cleared by
    /// resetTargeting, targetingIsCancelled and targetingIsDone.
    /// </summary>
    public float timeMouseHeld;
    public bool mouseClickStopped;
    protected float dragThreshold = 0.5f;

    /// <summary>
    /// OnTargetingStarted is raised at the end of cardIsTargeting, and OnTargetingStopped by
    /// targetingIsCancelled and targetingIsDone; resetTargeting raises neither.
    /// </summary>
    public EventHandler OnTargetingStarted;
    public EventHandler OnTargetingStopped;
}
