/*
 * Restores 3 armor to the artifact's unit each time the game manager reports that unit leaving
 * stasis, and shows the artifact name.
 */
using DG.Tweening;
using TbsFramework.Cells;
using UnityEngine;

public class HelperDrone : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();

        gameManager.OnShipExitStasis += ExitStasis;
    }

    void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnShipExitStasis -= ExitStasis;
        }
    }

    void ExitStasis(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        // The event is global, so the sender is compared with this artifact's unit and other ships
        // leaving stasis are ignored.
        var exitedUnit = (TbsFramework.Units.Unit) sender;

        if (null == unit)
        {
            return;
        }

        if (unit != exitedUnit)
        {
            return;
        }

        logger.Info("Exiting stealth and repairing armor");
        unit.replenishArmor(3);
        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.VANGUARD;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
