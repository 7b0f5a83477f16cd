/*
 * Lays one proximity mine on each cell of the targeted area. cardAction plays a sound and starts a
 * coroutine. The coroutine spawns the mines at the actor's muzzles in rotation, sends each mine to
 * its cell and registers it with the grid, one mine per frame.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Grid;
using UnityEngine;
using TbsFramework.Units;
using TbsFramework.Cells;

public class ClusterMines : Card
{
    public GameObject proximityMine;
    // Start is called before the first frame update


    public override void Start()
    {
        base.Start();
    }

    public void fireAction()
    {
        SoundEffectManager.instance.clusterMinesSound();
        StartCoroutine(createMines());
    }

    IEnumerator createMines()
    {
        int muzzleCounter = 0;
        // An empty area spawns no mines and never marks the unit as having fired.
        foreach (Cell cell in targeting.aoeCells)
        {
            GameObject muzzle = targeting.actorUnit.muzzles[muzzleCounter];
            ProximityMineUnit mine = Instantiate(proximityMine, muzzle.transform.position, Quaternion.identity).GetComponent<ProximityMineUnit>();
            mine.gameObject.transform.parent = cellGrid.unitRoot.transform;
            mine.moveToCell(cell);
            cellGrid.AddMineUnit(mine);
            // Muzzles are used round robin: with two muzzles and three cells, the mines leave
            // muzzles 0, 1, 0.
            muzzleCounter++;
            muzzleCounter %= targeting.actorUnit.muzzles.Count;
            targeting.actorUnit.unitFiredThisTurn(AttackType.MINE, this);
            // Spawning is spread over frames. The first mine is created synchronously inside
            // StartCoroutine, before cardAction reaches addHeatCost.
            yield return null;
        }
    }
    public override void cardAction()
    {
        base.cardAction();
        fireAction();
        addHeatCost();
    }
    public override void upgradeCard()
    {
        base.upgradeCard();
        energyCost--;
        heatCost = 0;
    }
    public override Card.CardType getCardType()
    {
        return CardType.ATTACK;
    }

    public override Card.CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override Card.CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
