/*
 * After a ship upgrade in the ship store or silo, grants a new die. The handler draws a value with
 * gmRandom.Next(1, 7), creates and adds the die through the dice manager, blinks, and shows an
 * alert with the localized "dice" label and the value. conditionMet is always true, so
 * subscription is attempted in every scene.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class BlessedEnhancementBM : BattleModifierBase
{
    public override void Initialize()
    {
        var shipStoreManager = ReferenceManager.instance.shipStoreManager;

        // Unity's object-to-bool conversion treats a missing or destroyed manager as absent, so
        // each manager is subscribed only when present.
        if (shipStoreManager)
        {
            shipStoreManager.ShipUpgraded += OnShipUpgraded;
        }

        var siloUpgradesManager = ReferenceManager.instance.siloUpgradesManager;

        if (siloUpgradesManager)
        {
            siloUpgradesManager.ShipUpgraded += OnShipUpgraded;
        }
    }

    public void OnShipUpgraded(object sender, EventArgs e)
    {
        var man = ReferenceManager.instance.diceManager;

        var val = RandomManager.instance.gmRandom.Next(1, 7);
        var d = man.createDice(val);

        man.addDice(d);

        blink();
        
        DialogueManager.ShowAlert(LocalHelper.GetValueForKeyInSector("dice") + ": " + d.value);
    }

    public override bool conditionMet()
    {
        return true;
    }

    public override ModRarity getModRarity()
    {
        return ModRarity.Common;
    }
}
