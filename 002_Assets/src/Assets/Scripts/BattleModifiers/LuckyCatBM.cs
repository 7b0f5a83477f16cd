using UnityEngine;

// Lucky cat: dice checks succeed more often (25% -> 50% with no dice, 50% -> 75% with a low one).
// The checks ask BattleModManager.LuckyCatEnabled(), which blinks this mod.
public class LuckyCatBM : BattleModifierBase
{
    public override void Initialize()
    {
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }
}
