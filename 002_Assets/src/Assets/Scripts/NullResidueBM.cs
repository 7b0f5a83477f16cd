/*
 * When a boss spawns, stores it and acts half a second later if usages remain. It uses one usage,
 * deals 10 eldritch damage to the boss with no attacker, and adds a battle hindrance modifier.
 */
using UnityEngine;

public class NullResidueBM : BattleModifierBase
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
        // Invoke looks the method up by name, so renaming applyEffect silently stops the effect.
        this.Invoke("applyEffect",0.5f);
    }

    public void applyEffect()
    {
        if (details.numberOfUsages > 0)
        {
            blink();
            details.numberOfUsages--;
            UpdateDetails?.Invoke(this, System.EventArgs.Empty);
            bossUnit.DefendHandler(null,10,AttackType.ELDRITCH);
            battleModManager.addMod(battleModManager.getBattleHindrance(), false);
        }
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
