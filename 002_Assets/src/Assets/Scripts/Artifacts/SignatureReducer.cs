/// <summary>
/// Puts the owning unit into stealth when a battle becomes ready, if the artifact is active, and
/// shows its name. The handler is hooked on the game manager in Initialize and unhooked in
/// OnDestroy.
/// </summary>
public class SignatureReducer : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnBattleReady += gameStarted;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnBattleReady -= gameStarted;
        }
    }

    public void gameStarted(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        unit.enterStealth();
        popupName();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.STELLARIUM_UNION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
