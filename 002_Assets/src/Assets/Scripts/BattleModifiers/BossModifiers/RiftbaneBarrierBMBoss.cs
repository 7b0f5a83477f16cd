/*
 * In battle, answers true to disablePortalDamageMod and blinks the slot 1.2 seconds after each
 * query.
 */
using DG.Tweening;
using UnityEngine;

public class RiftbaneBarrierBMBoss : BattleModifierBase, DisablePortalDamageInterface
{
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public bool disablePortalDamageMod()
    {
        Invoke("blink", 1.2f);

        return true;
    }
}
