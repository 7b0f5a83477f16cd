using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Players;
using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;
using RNGNeeds;

//Occult magnetism artifact, at the end of the player's turn teleports the player's unit next to the enemy unit with the least armor and hurts it with 2 damage.
public class OccultMagnetism : ArtifactBase
{

    //portal effect asset
    public GameObject portalPrefab;
    public GameObject secondaryExplosionEffect;
    public override void Initialize()
    {
        base.Initialize();

        ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect += CellGridManagerOnPlayerTurnEnded;
    }
    
    private void OnDestroy()
    {
        if (ReferenceManager.instance.endturnManager != null)
            ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect -= CellGridManagerOnPlayerTurnEnded;
    }

    /// <summary>
    /// At the player's end of turn, picks an enemy that has an empty neighbouring cell and is not
    /// in stasis or disabled. Moves the owner next to it, then hurts it once the animation ends.
    /// </summary>
    private void CellGridManagerOnPlayerTurnEnded(object sender, EventArgs e)
    {
        if(!isActive()) return;
        // Unity's == treats a destroyed object as null, so this stops the handler when the
        // artifact or its unit is gone but the subscription is still live.
        if (this == null || unit == null) return;

        //new list that will contain enemy units that have an empty neighbouring cell and aren't disabled
        var unitEnemies = new List<Unit>();

        foreach (var unitEnemy in gameManager.cellGridManager.GetPlayerEnemyUnitsExcludeTails())
        {
            //checking that the unit has an empty neighbouring cell and isn't in a stasis field or disabled
            if(unitEnemy.Cell.hasEmptyNieghbourCell(gameManager.cellGridManager.Cells) && !unitEnemy.statisFieldEnabled && !unitEnemy.disabledThisCombat && !unitEnemy.disabledThisTurn)
            {
                //adding them to the new list
                unitEnemies.Add(unitEnemy);
            }
        }
        
        //if there are no such units return
        if(unitEnemies.Count == 0)return;

        //start from a random candidate
        var unitToAttack = unitEnemies[RandomManager.instance.battleRandom.Next(0, unitEnemies.Count)];
        

        //check that it isn't a null reference
        if(unitToAttack == null)return;


        // The loop variable hides the unit field, so here "unit" is the enemy. The strict > keeps
        // the current pick on ties: a random start that already has the lowest armor stays;
        // otherwise the first lowest-armor enemy in list order wins.
        foreach (var unit in unitEnemies)
        {
            //switch to the unit with less armor
            if(unitToAttack.currentArmor > unit.currentArmor)
            {
                unitToAttack = unit;
            }
        }

        //get the victim's neighbour cells
        var freeCellNeighbours = unitToAttack.GetComponent<Unit>().Cell.GetNeighbours(gameManager.cellGridManager.Cells);
        // The owner's position is taken before the move so that the first portal appears where it
        // started.
        var unitPosition = this.unit.gameObject.transform.position;

        // Neighbours may be taken. Each taken pick is removed and another is drawn until a free
        // cell turns up or the list runs out.
        if (freeCellNeighbours.Count > 0)
        {
            var teleportLocation = freeCellNeighbours[RandomManager.instance.battleRandom.Next(0, freeCellNeighbours.Count)];

            if(teleportLocation.IsTaken){
                freeCellNeighbours.Remove(teleportLocation);
                while (teleportLocation.IsTaken && freeCellNeighbours.Count>0){
                    teleportLocation = freeCellNeighbours[RandomManager.instance.battleRandom.Next(0, freeCellNeighbours.Count)];
                    freeCellNeighbours.Remove(teleportLocation);
                }
                if(teleportLocation == null){
                    logger.Warn("no empty cells to teleport to");
                    return;
                }
                // If every neighbour was taken there is no teleport and no damage.
                if(teleportLocation.IsTaken){
                    logger.Warn("no empty cells to teleport to");
                    return;
                }

            }
            var teleportLocationTransform = teleportLocation.transform.position;
            Instantiate(portalPrefab, unitPosition, Quaternion.identity);
            Instantiate(portalPrefab, teleportLocationTransform, Quaternion.identity);
            // Fade out over 0.5s, jump instantly, then fade in over 0.5s. Damage waits for the
            // fade-in to complete, about one second later.
            var sequence = DOTween.Sequence();
            sequence.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0f,0.5f));
            sequence.Append(this.unit.gameObject.transform.DOMove(teleportLocationTransform, 0f));
            sequence.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1f,0.5f)).OnComplete(() => teleportFinished(unitToAttack));
            // The cell is reassigned at once, while the sprite only reaches it as the tween plays.
            unit.Cell = teleportLocation;
        }
    }

    //hurts the victim once the teleport animation is done
    private void teleportFinished(Unit unitToAttack)
    {
        var targetPosition = unitToAttack.Cell.gameObject.transform.position;
        Instantiate(secondaryExplosionEffect, targetPosition, Quaternion.identity);
        // Base damage 2 plus damage modifiers; for example, a +2 modifier gives 4.
        var damage = 2 + getDamageModifiers(unit, unitToAttack, 2);
        unitToAttack.DefendHandler(unit, damage, AttackType.ELDRITCH, false);
        popupName();
        // Records the hit as this unit's ELDRITCH fire for the turn.
        unit.unitFiredThisTurn(AttackType.ELDRITCH, null, false);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
