// the coins (or keys, dice, reality anchors) that fly to their resource's icon when the player gains them:
// the same flight as ResourceLostEffect, towards endPos
public class CreditGainedFlyingCoins : ResourceLostEffect
{
}
