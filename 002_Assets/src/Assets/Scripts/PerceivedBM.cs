/*
 * When a boss spawns, stores it. 0.3 seconds later it flashes, spends one usage, notifies
 * listeners and adds 10 directly to the boss's currentShield.
 */
using UnityEngine;

public class PerceivedBM : BattleModifierBase
{
    public BaseUnit bossUnit;
    public override void Initialize()
    {
        gm.OnBossSpawned += onBossSpawned;
    }

    public void onBossSpawned(object sender, System.EventArgs args)
    {
        var b = (BaseUnit)sender;
        bossUnit = b;
        this.Invoke("applyEffect",0.3f);
    }

    /// <summary>
    /// Runs by name from Invoke and does not check numberOfUsages first.
    /// </summary>
    public void applyEffect()
    {
        blink();
        details.numberOfUsages--;
        UpdateDetails?.Invoke(this, System.EventArgs.Empty);
        bossUnit.currentShield += 10;
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
