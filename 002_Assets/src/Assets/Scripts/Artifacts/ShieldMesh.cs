/*
 * At the player's end-of-turn artifact step, gives every payload-carrying player ship next to the
 * owning unit a shield amount from getShieldGain with a base of 3. The handler is registered on
 * the end-turn manager in Initialize and removed in OnDestroy.
 */
using TbsFramework.Grid;
using UnityEngine;

public class ShieldMesh : ArtifactBase
{
    private static int SHIELD_VALUE = 3;
    private CellGrid cellGrid;

    public override void Initialize()
    {
        base.Initialize();
        cellGrid = GameObject.Find("CellGrid")?.GetComponent<CellGrid>();
        ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect += turnEnded;
    }

    private void OnDestroy()
    {
        if (ReferenceManager.instance.endturnManager != null)
        {
            ReferenceManager.instance.endturnManager.OnActivatePlayerEndOfTurnArtifactEffect -= turnEnded;
        }
    }


    public void turnEnded(object sender, System.EventArgs e)
    {
        if (isActive())
        {
            var neighbours = unit.Cell.GetNeighbours(cellGrid.Cells);

            var units = cellGrid.GetPlayerShipUnitsWithPayload();
            foreach (var u in units.ToArray())
            {
                if (neighbours.Contains(u.Cell))
                {
                    logger.Info("Replenish shield for unit: " + u.name);

                    var shield = getShieldGain(SHIELD_VALUE, unit, u);

                    u.replenishShield(shield);
                }
            }

            // Shows the name on every active turn end, even when no neighbour received shield.
            popupName();
        }
    }
}
