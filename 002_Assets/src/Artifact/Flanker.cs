/*
 * When the battle becomes ready, teleports the artifact's unit to a random free flank spawn cell.
 * The cell is chosen with the battle random source. Portal effects and a fade-out, move, fade-in
 * tween then show the jump, while the unit's Cell is reassigned at once. The handler is detached
 * on destroy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Cells;
using UnityEngine;
using Random = System.Random;

public class Flanker : ArtifactBase
{
    public GameObject portalPrefab;
    
    public override void Initialize()
    {
        base.Initialize();

        gameManager.OnBattleReady += GameManagerOnLevelLoaded;
    }

    void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnBattleReady -= GameManagerOnLevelLoaded;
        }
    }

    void GameManagerOnLevelLoaded(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        var unitPosition = unit.gameObject.transform.position;
        // Copied into a new list so taken cells can be removed without touching the ship manager's
        // list.
        var flankCells = new List<Cell>(ReferenceManager.instance.shipManager.flankSpawnCells.ToArray());

        var spawnCell = flankCells[RandomManager.instance.battleRandom.Next(0, flankCells.Count)];

        // A taken pick is discarded and redrawn until a free cell turns up or the candidates run
        // out. If the last drawn cell is still taken, the teleport is skipped.
        if (spawnCell.IsTaken)
        {
            flankCells.Remove(spawnCell);
            while (spawnCell.IsTaken && flankCells.Count > 0)
            {
                spawnCell = flankCells[RandomManager.instance.battleRandom.Next(0, flankCells.Count)];
                flankCells.Remove(spawnCell);
            }

            if (spawnCell == null)
            {
                logger.Warn("no empty cells to teleport to");
                return;
            }

            if (spawnCell.IsTaken)
            {
                logger.Warn("no empty cells to teleport to");
                return;
            }
        }

        var spawnPosition = spawnCell.transform.position;

        // move ship
        Instantiate(portalPrefab, unitPosition, Quaternion.identity);
        Instantiate(portalPrefab, spawnPosition, Quaternion.identity);

        // Fades out over 0.5 s, jumps instantly, then fades back in over 0.5 s, about one second
        // in all.
        var s = DOTween.Sequence();
        s.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
        s.Append(unit.gameObject.transform.DOMove(spawnPosition, 0));
        s.Append(unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.5f));
        
        // The grid position changes right away, before the tween finishes moving the sprite.
        unit.Cell = spawnCell;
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
