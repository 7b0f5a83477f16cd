/*
 * Counts destroyed units of player 1 and spawns a corpse unit near the player's ships on every
 * third one. At each player turn start it clears corpses next to a ship. Spawning prefers empty
 * cells within two hexes of any player ship, falls back to any empty grid cell, and registers the
 * corpse with the grid. Picking this mod up removes the first NecromancerBM, so one must already
 * be present or m[0] throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class NecromancerUpgradedBM : BattleModifierBase
{
    public GameObject corpsePrefab;
    public int killCounter;
    public bool spawnCorpseAllowed;

    /// <summary>
    /// Unit names whose corpses activateEffect leaves in place.
    /// </summary>
    private List<string> corpseMinions = new List<string>();

    public override void Initialize()
    {
        gm.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnEnded;
        gm.OnUnitDestroyed += GmOnOnUnitDestroyed;
        corpseMinions.Add("boomball");
        corpseMinions.Add("corruptionball");
        corpseMinions.Add("poisonball");
        corpseMinions.Add("asteroids");
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        var battleMods = ReferenceManager.instance.battleModManager;
        var m = battleMods.battleMods
            .Where(x => x.GetComponent<NecromancerBM>() != null).ToList();
        battleMods.removeMod(m[0]);
    }

    /// <summary>
    /// The slot counter updates after every counted kill: the first and second kills show 1 and 2,
    /// and the third spawns a corpse and shows 0.
    /// </summary>
    private void GmOnOnUnitDestroyed(object sender, AttackEventArgs e)
    {
        var d = (Unit)sender;
        if(d.PlayerNumber!=1)
            return;

        killCounter++;

        if (killCounter == 3)
        {
            killCounter = 0;
            List<Cell> allEmpty = new List<Cell>();
            foreach (var u in gm.cellGridManager.GetPlayerShipUnits().ToArray())
            {
                var a = ((Hexagon)u.Cell).GetCellsInRadius(u.Cell,gm.cellGridManager.Cells, radius: 2 , false);
                // Cells are not deduplicated, so a cell within range of two ships appears twice
                // and is twice as likely to be picked.
                allEmpty.AddRange(a.Where(c => !c.IsTaken));
            }

            Cell randomCell = null;
            if (allEmpty.Count == 0)
            {
                randomCell = gm.cellGridManager.getRandomEmptyCell();
            }
            else
            {
                var i = RandomManager.instance.battleRandom.Next(0,allEmpty.Count);
                randomCell = allEmpty[i];
            }

            // Returning here skips the slot update below, though killCounter has already been
            // reset to 0.
            if (randomCell == null)
                return;
            var pos = randomCell.gameObject.transform.position;
            var newCopse = Instantiate(corpsePrefab, 
                new Vector3(pos.x, pos.y, pos.z),
                Quaternion.identity);
            newCopse.transform.parent = gm.cellGridManager.unitRoot.transform;
            newCopse.GetComponent<Unit>().Cell = randomCell;
            gm.cellGridManager.AddCorpse(newCopse.GetComponent<Unit>());
            iTween.FadeFrom(newCopse.GetComponent<Unit>().unitSprite, 
                iTween.Hash("alpha", 0.0f, "time", 0.8f));
        }
        bmSlot.numOfturnsText.gameObject.SetActive(true);
        bmSlot.UpdateDetails();
        bmSlot.numOfturnsText.text = killCounter.ToString();
    }

    /// <summary>
    /// Removes 2 heat from the ship and adds shield from getShieldGain with a base of 1.
    /// </summary>
    public void triggerCorpseEffect(BaseShip ship)
    {
        ship.removeHeat(2);
        var sg = getShieldGain(1, ship, ship);
        ship.replenishShield(sg);
    }

    private void CellGridManagerOnPlayerTurnEnded(object sender, System.EventArgs e)
    {
        StartCoroutine(activateEffect());
    }

    /// <summary>
    /// After half a second, terminates every corpse within one hex of any player ship unless its
    /// UnitName is in corpseMinions. Both collections are iterated as array snapshots.
    /// </summary>
    private IEnumerator activateEffect()
    {
        yield return new WaitForSeconds(0.5f);
        foreach (var u in gm.cellGridManager.GetPlayerShipUnits().ToArray())
        {
            foreach (var c in gm.cellGridManager.Corpses.ToArray())
            {
                var nc = (BaseUnit)c;
                if (c.isCorpse 
                    && !corpseMinions.Contains(nc.UnitName) 
                    && u.Cell.GetDistance(c.Cell) <= 1)
                    c.gameObject.GetComponent<Corpse>().terminate();
            }
        }
    }
    
    public override string GetExtraInfo()
    {
        return LocalHelper.GetLocalizedTextInTable("kill_counter", "UILocal") + " " + killCounter.ToString();
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
