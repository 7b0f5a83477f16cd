/*
 * Restores shield on the acting ship and drops a proximity mine onto every neighbouring cell
 * around it. Mines are spawned at the ship's muzzles in turn and registered with the grid. The
 * ship is marked as having fired a mine once per mine placed.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class MineshieldBarrier : Card
{
    public GameObject proximityMine;
    /// <summary>
    /// Index of the next muzzle to spawn from; because it is a field, it carries over between
    /// plays, so a later play resumes where the last one stopped.
    /// </summary>
    private int muzzleCounter;
    private GameObject obj;


    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        SoundEffectManager.instance.clusterMinesSound();

        base.cardAction();

        addHeatCost();

        targeting.actorUnit.replenishShield(getShieldGain());

        foreach (Cell cell in targeting.actorUnit.Cell.GetNeighbours(cellGrid.Cells))
        {
            // Wrapping before use keeps the index valid if the muzzle count has shrunk; with 2
            // muzzles and 6 neighbours, mines come from muzzles 0, 1, 0, 1, 0, 1.
            muzzleCounter = muzzleCounter % targeting.actorUnit.muzzles.Count;
            obj = targeting.actorUnit.muzzles[muzzleCounter];
            GameObject missileInst = Instantiate(proximityMine, obj.transform.position, Quaternion.identity);
            var minescript = missileInst.GetComponent<ProximityMineUnit>();
            minescript.gameObject.transform.parent = cellGrid.unitRoot.transform;
            minescript.moveToCell(cell);
            cellGrid.AddMineUnit(minescript);

            var targetUnit = targeting.actorUnit;

            targetUnit.unitFiredThisTurn(AttackType.MINE, this);
            muzzleCounter++;
            muzzleCounter = muzzleCounter % targeting.actorUnit.muzzles.Count;
        }
    }

    public override void applyDamage(object sender, System.EventArgs e)
    {
    }


    public override void upgradeCard()
    {
        base.upgradeCard();
        shieldValue += 3;
    }

    public override CardType getCardType()
    {
        return CardType.DEFENSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.ASTRO_MEGACORP;
    }
}
