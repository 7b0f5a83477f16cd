/// <summary>
/// When a battle becomes ready, gives the owning unit one stack of the ricochet status. It reuses a
/// RicochetTick already under the unit, or creates one through tickManager. The handler is
/// subscribed in Initialize and removed in OnDestroy, so a destroyed artifact stops reacting to
/// later battles.
/// </summary>
public class Recoiler : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnBattleReady += GameManagerOnLevelLoaded;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnBattleReady -= GameManagerOnLevelLoaded;
        }
    }

    private void GameManagerOnLevelLoaded(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        AddTick();
    }

    private void AddTick()
    {
        logger.Info("Adding ricochettick");
        var tick = unit.gameObject.GetComponentInChildren<RicochetTick>();
        if (tick == null)
        {
            tick = (RicochetTick)tickManager.addStatus(unit, "ricochettick");
        }
        tick.addStack(1);
        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.EPIC;
    }
}
