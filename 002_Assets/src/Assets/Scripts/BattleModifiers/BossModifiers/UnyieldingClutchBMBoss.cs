/// <summary>
/// Battle boss modifier that makes the hand discard at the end of each turn, blinking 1.2 seconds
/// after each query. It also contributes -2 to the player's card draw.
/// </summary>
public class UnyieldingClutchBMBoss : BattleModifierBase, DiscardHandEachTurnInterface, PlayerNumberOfCardDrawInterface
{
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public bool discardHandAtEndOfTurnMod()
    {
        Invoke("blink", 1.2f);
        return true;
    }

    public int numberOfCardsToDraw(int numCardsToDraw)
    {
        return -2;
    }
}
