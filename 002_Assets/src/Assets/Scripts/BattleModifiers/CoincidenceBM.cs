/*
 * Rare modifier with no behaviour of its own: Initialize is empty and it implements no modifier
 * interfaces.
 */
using DG.Tweening;
using NodaTime.TimeZones;
using UnityEngine;

public class CoincidenceBM : BattleModifierBase
{
    public override void Initialize()
    {
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Rare;
    }
}
