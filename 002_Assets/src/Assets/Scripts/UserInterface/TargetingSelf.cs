/*
 * Targeting for cards whose actor and target are the same unit. cardIsTargeting enters targeting
 * mode: it draws the line, dims units that cannot be targeted, and subscribes to the game
 * manager's hover, click and deselect events and, in AOE mode, to the grid's AOE highlighting.
 * Hovering a unit runs unitSelected, which checks the unit and projects the card's damage or
 * shield onto it. playOnUnit plays the card when the unit is acceptable, and targetingIsDone or
 * targetingIsCancelled later remove the AOE subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using TbsFramework.Grid;
using TbsFramework.Cells;
using TbsFramework.Players;
using TbsFramework.Units;

/*
    This class handles targeting self
*/
public class TargetingSelf : Targeting
{
    /// <summary>
    /// When false, units of player numbers 2, 3 and 4 are rejected by targetIsValid.
    /// </summary>
    public bool neutralAllowed = true;
    public bool friendlyOnly;
    public bool AOEMode;

    public override void Start()
    {
        base.Start();

        // Defense cards always become friendly-only here, whatever the inspector says.
        if (card.getCardType() == Card.CardType.DEFENSE)
        {
            friendlyOnly = true;
        }
    }

    public override void unitSelected(object sender, System.EventArgs e)
    {
        resetArtifactsPanel();

        BaseUnit unit = sender as BaseUnit;

        // Every hover starts from the red, not-possible look, so each early return below leaves
        // the target shown as invalid.
        cursor.setActionNotPossibile();
        targetLine.setRedLine();
        targetArrow.GetComponent<TargetingArrow>().redArrow();

        if (!isTargeting)
            return;

        // Checks run in order: targeting active, a selected ship that is not disabled this combat,
        // a valid target, enough heat, the card's extra condition, and the unit able to act.
        if(gm.unitSelected == null)
        {
            return;
        }

        if(gm.unitSelected.disabledThisCombat)
        {
            return;
        }

        if (!targetIsValid(unit))
            return;

        if(!card.canAffordHeat(unit))
        {
            return;
        }

        //extra condition to fulfill?
        if (!card.isCardConditionSatisfied(unit))
        {
            return;
        }
        if(!card.unitCanAct(unit))
        {
            return;
        }

        // Actor and target are both the hovered unit, since the card acts on the unit that plays
        // it.
        actorUnit = unit;
        targetedUnit = unit;
        cursor.setActionPossibile(gm.unitSelected.Cell);

        //if canAfford and valid
        card.setModifiedStats(unit);

        targetLine.setGreenLine();
        targetArrow.GetComponent<TargetingArrow>().greenArrow();

        if (unitSelectCursorInst != null)
        {
            // The previous selection cursor is told to play its die animation before a new one is
            // created below.
            unitSelectCursorInst.GetComponent<Animator>().SetTrigger("die");
        }

        // Earlier projections are cleared first so numbers from the last hovered unit don't stay
        // on screen.
        StopProjection();
        card.DeGlow();
        SoundEffectManager.instance.targetSelf();
        if (unit != null)
        {
            unitSelectCursorInst = Instantiate(unitSelectPrefab, unit.gameObject.transform.position, Quaternion.identity);
            //HOOKUP STAT PROJECTION AND HEAT PROJECTION
            if(card.CustomProjectionEnabled)
            {
                // Custom cards supply a list of effects; each nonzero damage entry is run through
                // the unit's defend dry run and each nonzero shield entry through the shield dry
                // run before being shown.
                foreach(ProjectionStats stats in card.GetCustomDryRun(actorUnit, targetedUnit))
                {
                    
                    if(stats.Damage != 0)
                    {
                        AttackStats attStats = stats.Unit.DefendHandlerDryRun(actorUnit, stats.Damage, card, stats.TrueDamage);
                        stats.Unit.EnableProjectionOnUnit(attStats, null);
                    }
                    if(stats.Shield != 0)
                    {
                        DefenseStats defStats = targetedUnit.DefenseProjectionDryRun(stats.Shield);
                        stats.Unit.EnableProjectionOnUnit(null, defStats);
                    }

                }
            }
            else if(card.getCardType() == Card.CardType.ATTACK)
            {
                // Non-custom attack cards project onto the hovered unit only, and a damage of 0
                // shows nothing.
                int damage = card.GetAttackDamageDryRun(actorUnit, targetedUnit);

                if(damage != 0)
                {
                    AttackStats attStats = targetedUnit.DefendHandlerDryRun(actorUnit, damage, card);
                    targetedUnit.EnableProjectionOnUnit(attStats, null);
                }
            }
            else //if not attack assume defense card
            {
                int shieldAmt = card.GetShieldDryRun(actorUnit);

                if(shieldAmt != 0)
                {
                    DefenseStats defStats = targetedUnit.DefenseProjectionDryRun(shieldAmt);

                    targetedUnit.EnableProjectionOnUnit(null, defStats);
                }
            }

            if(card.ConditionMet() && card.IsInHand())
            {
                card.Glow();
            }

            // A unit without a heat bar returns here, which also skips PopulateActiveArtifacts
            // below.
            if (unit.heatProgressBar == null)
                return;
            
            card.setHetCostProjected(unit);
        }
        PopulateActiveArtifacts();

        
    }

    //if hovering behind ship
    public override void cardIsTargeting()
    {
        gm.setHighlightCard(card);
        actorUnit = null;
        targetedUnit = null;
        gm.disableShipSelection();
        possibleTargetUnits = null;

        //line renderer
        targetLine = Instantiate(targetLineGamePrefab, new Vector3(2000, 2000, 2000), Quaternion.identity)
            .GetComponent<TargetingLine>();

        if(damageTargeting)
        {
            // Damage targeting anchors the line to the card's top anchor and shows the cursor;
            // otherwise the cursor is hidden and the line starts at the card's own position.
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
            card.DeGlow();
            targetLine.setRedLine();
            targetLine.setStartPos(new Vector2(card.transform.position.x, card.transform.position.y));
        }

        if(friendlyOnly)
        {
            foreach(Unit unit in cellGrid.GetAllUnits())
            {
                // Player numbers 0 and 2 stay at full color, and every other unit is greyed to
                // 0.22 and flagged as dimmed.
                if(unit.PlayerNumber == 0 || unit.PlayerNumber == 2)
                {
                    unit.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
                    unit.dimmed = false;
                }
                else
                {
                    unit.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(0.22f, 0.22f, 0.22f));
                    unit.dimmed = true;
                }
            }
        }

        cellGrid.isTargeting = true;
        gm.cardManager.disableCardsInteraction();

        // These three handlers are removed again in playOnUnit when the card is played.
        gm.unitDeselected += unitDeselected;
        gm.UnitClicked += unitClicked;
        gm.UnitSelected += unitSelected;
        cellGrid.OnCellHighlightedEvent += OnCellHighlighted;

        isTargeting = true;
        gm.cardCurrentlyTargeting = true;
        gm.cardCurrentlyTargetingObj = card;

        // The card moves to the left playing spot at first, and Update switches sides while the
        // pointer moves.
        cardFollow.Target = cardPlayingLocationLeft;

        //AOE pre-targeting
        if(AOEMode)
        {
            // The AOE handler is removed in targetingIsDone and in targetingIsCancelled.
            gm.cellGridManager.AOETargeting += card.getHighlightArea;
            cellGrid.isAOETargeting = true;
        }

        if (OnTargetingStarted != null)
        {
            OnTargetingStarted(this, EventArgs.Empty);
        }

    }

    //if no units nearby, we do want to not highlight as much
    public override void invalidTarget()
    {
        // Clearing the target and the card's modified stats stops an invalid hover from leaving a
        // previous unit's numbers on the card.
        base.invalidTarget();
        targetedUnit = null;
        card.setModifiedStats(null);
    }

    public override void onNewShipSelected(object sender, ShipSelectionManager.ShipSelectionEventArgs e)
    {

        if (!isTargeting)
            return;

    }

    public override GameObject getNextPossibleTarget()
    {
        // The list is built on the first call after cardIsTargeting resets it: player ships, plus
        // enemy units unless friendlyOnly is set.
        if (possibleTargetUnits == null)
        {
            possibleTargetUnits = cellGrid.GetPlayerShipUnits();

            if(!friendlyOnly)
                possibleTargetUnits.AddRange(cellGrid.GetPlayerEnemyUnits());

            if (possibleTargetUnits.Count == 0)
                return null;
            
            targetsIndex = 0;
            return possibleTargetUnits[0].gameObject;

        }
        else
        {
            if (possibleTargetUnits.Count == 0)
                return null;
            
            // Later calls cycle round the list; with 3 units and an index of 2, the next index is
            // (2+1)%3 = 0.
            targetsIndex = (targetsIndex + 1) % possibleTargetUnits.Count;
            return possibleTargetUnits[targetsIndex].gameObject;
        }
    }

    public bool targetIsValid(Unit unit)
    {
        // Outside friendly-only mode, any player number other than 2, 3 or 4 passes, and those
        // three pass too while neutralAllowed is true.
        if (!unit.IsPlayerShip() && friendlyOnly)
        {
            return false;
        }

        if (unit.PlayerNumber == 2 && !neutralAllowed)
        {
            return false;
        }

        if (unit.PlayerNumber == 3 && !neutralAllowed)
        {
            return false;
        }

        if (unit.PlayerNumber == 4 && !neutralAllowed)
        {
            return false;
        }
        return true;
    }

    public override bool playOnUnit(BaseUnit unit)
    {

        // A null, disabled or invalid unit goes to invalidTarget and returns false.
        if (unit != null && !unit.disabledThisCombat && targetIsValid(unit))
        {
            // If an actor was already chosen, targeting is cancelled instead, and the method then
            // falls through to targetingIsDone and returns true.
            if (!actorSelected) //determining who is casting spell
            {
                //if we can afford it
               if(card.canAffordHeat(unit) && card.unitCanAct(unit) && card.isCardConditionSatisfied(unit))
               {
                    actorUnit = unit;
                    actorSelected = true;
                    targetedUnit = unit;

                    // The actor's attack range is set to 0 before the card resolves.
                    actorUnit.AttackRange = 0;

                    //unmark all units that have moved or attacked
                    foreach (Unit enemyUnit in cellGrid.GetEnemyUnits(cellGrid.CurrentPlayer))
                    {
                        enemyUnit.UnMark();
                    }

                    //unmark all our ships (so they go back to original color)
                    foreach (Unit playerUnit in cellGrid.GetCurrentPlayerUnits())
                    {
                        playerUnit.UnMark();
                        playerUnit.MarkAsFriendly();
                    }

                    // Unsubscribing before cardAction means hover and click events that happen
                    // while the card resolves no longer reach this object.
                    gm.unitDeselected -= unitDeselected;
                    gm.UnitClicked -= unitClicked;
                    gm.UnitSelected -= unitSelected;

                    card.cardAction();
                    card.cardPlayedAnimation();
                    gm.enableShipSelection();
                    gm.setCardsPlayableState();
                    isTargeting = false;
                    StopProjection();

                    // Returning here skips the shared targetingIsDone call at the end of the
                    // method.
                    targetingIsDone();
                    return true;

                }
                else
                {
                    invalidTarget();
                    return false;
                }
                
            }
            else
            {
                targetingIsCancelled();
            }

        }
        else
        {
            invalidTarget();
            return false;
        }
        targetingIsDone();
        return true;

    }

    protected override void targetingIsDone()
    {
        base.targetingIsDone();
        if(AOEMode)
        {
            gm.cellGridManager.AOETargeting -= card.getHighlightArea;
        }
    }

    public override void unitDeselected(object sender, System.EventArgs e)
    {
        // Uses the base class's stop-hover handling and then clears the AOE highlight on every
        // cell; each cell must be a HOMMHex or the cast throws.
        base.targetStoppedHovering(sender, e);

        foreach (Cell cell in gm.cellGridManager.Cells)
        {
            ((TbsFramework.HOMMExample.HOMMHex)cell).deactivateAOEHilight();
        }
    }

    protected override void targetingIsCancelled()
    {
        base.targetingIsCancelled();
        StopProjection();
        gm.enableShipSelection();
        if(AOEMode)
        {
            gm.cellGridManager.AOETargeting -= card.getHighlightArea;
        }

    }

    public override void Update()
    {
        if (isTargeting)
        {
            // The arrow follows the card's top anchor only when targeting neither from a ship nor
            // for damage; otherwise it is hidden.
            if(!isTargetingFromShip && !damageTargeting)
            {
                targetArrow.GetComponent<TargetingArrow>().activate();
                targetArrow.GetComponent<TargetingArrow>().followObject = card.cardTopAnchor;
            }
            else
            {
                targetArrow.GetComponent<TargetingArrow>().deactivate();
            }
            
            // The card parks on the side opposite the pointer so it does not cover the area being
            // aimed at.
            if (RightHalf())
            {
                cardFollow.Target = cardPlayingLocationLeft;
            }
            else
            {
                cardFollow.Target = cardPlayingLocationRight;
            }

            //right click to cancel
            if(UnityEngine.InputSystem.Mouse.current.rightButton.wasPressedThisFrame)
            {
                targetingIsCancelled();
            }
        }
    }

    public override Targeting.TargetingType getTargetingType()
    {
        return Targeting.TargetingType.self;
    }
}
