/*
 * When the battle is ready, gives the owning unit one NullField stack, reusing an existing status
 * or creating one through the tick manager, and shows the artifact name. It subscribes only if the
 * artifact is active at Initialize.
 */
using System;

public class WarpShell : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        if (!isActive())
        {
            return;
        }
        gameManager.OnBattleReady += onGameStarted;
    }
    
    private void OnDestroy()
    {
        if (gameManager != null) {
            gameManager.OnBattleReady -= onGameStarted;
        }
    }

    public void onGameStarted(object sender, EventArgs e)
    {
        gameManager.cellGridManager.GameStarted -= onGameStarted;
        // The status is looked up among the unit's children so that repeated triggers stack on one
        // status.
        NullFieldTick tick = unit.gameObject.GetComponentInChildren<NullFieldTick>();
        if (tick == null)
        {
            tick = (NullFieldTick)tickManager.addStatus(unit, "nullfieldtick");
        }
        tick.addStack(1);
        popupName();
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
