/*
 * Plays dialogue barks above the parent unit in reaction to game manager events and that unit's
 * own events. Start subscribes to both sets of events, and onShipDestroyed plays a final bark and
 * unsubscribes them. Most handlers roll Random.Range(0, 100), whose integer upper bound is
 * exclusive, so a check of < 80 succeeds 80 times in 100. Every bark passes the same barkHistory
 * to DialogueManager.Bark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TbsFramework.Units;
using UnityEngine;

public class ShipBark : MonoBehaviour
{
    public Unit unit;
    private GameManager gm;
    private BarkHistory barkHistory;
    /// <summary>
    /// Without a game manager, nothing is subscribed, not even the unit events. The inspector value
    /// of unit is replaced by the parent's Unit, and the parent must have a
    /// ShipDestroyedStasisField component.
    /// </summary>
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;

        if(gm == null)
        {
            return;
        }

        gm.cellGridManager.GameStarted += onGameStarted;
        gm.cellGridManager.GameEnded += onGameEnded;
        gm.OnUnitDestroyed += onTargetDestroyed;
        gm.OnPortalSpawned += onPortalsSpawned;
        gm.OnSanityShardBearerSpawned += onSanityBearerSpawned;
        gm.OnCreditBearerSpawned += onCreditBearerSpawned;
        gm.OnDiceBearerBearerSpawned += onDiceBearerSpawned;
        gm.OnEnergyDeducted += onEnergyDeducted;
        unit = transform.parent.gameObject.GetComponent<Unit>();
        unit.UnitFired += onUnitFired;
        unit.ShieldAttacked += onShieldAttacked;
        unit.ArmorAttacked += onUnitArmorDamage;
        unit.ShieldReplinished += onUnitShieldReplenish;
        unit.gameObject.GetComponent<ShipDestroyedStasisField>().OnStasisField += onUnitStasisField;
        unit.UnitDestroyed += onShipDestroyed;
    }

    public void onSanityBearerSpawned(object sender, System.EventArgs e)
    {
        // Values 0 to 99, so < 80 gives an 80% chance.
        if(UnityEngine.Random.Range(0, 100) < 80)
        {
            DialogueManager.Bark("Barks/SanityBearerSpawned", transform, barkHistory);
        }
    }

    public void onCreditBearerSpawned(object sender, System.EventArgs e)
    {
        if (UnityEngine.Random.Range(0, 100) < 80)
        {
            DialogueManager.Bark("Barks/CreditBearerSpawned", transform, barkHistory);
        }
    }

    public void onDiceBearerSpawned(object sender, System.EventArgs e)
    {
        if (UnityEngine.Random.Range(0, 100) < 80)
        {
            DialogueManager.Bark("Barks/DiceBearerSpawned", transform, barkHistory);
        }
    }

    public void onEnergyDeducted(object sender, System.EventArgs e)
    {
    }

    public void onPortalsSpawned(System.Object sender, System.EventArgs e)
    {
        // 20% chance.
        if (UnityEngine.Random.Range(0, 100) < 20)
        {
            DialogueManager.Bark("Barks/PortalSpawned", transform, barkHistory);
        }
    }

    /// <summary>
    /// Reacts only to kills made by this unit on player 1 units. Damage of 20 or more always barks;
    /// otherwise there is a 5% chance.
    /// </summary>
    public void onTargetDestroyed(object sender, AttackEventArgs e)
    {
        if(e.Attacker != unit || e.Defender.PlayerNumber != 1)
        {
            return;
        }
        if(e.Damage >= 20)
        {
            DialogueManager.Bark("Barks/HighDamage Attacked", transform, barkHistory);
        }
        else if(UnityEngine.Random.Range(0,100) < 5)
        {
            DialogueManager.Bark("Barks/TargetDestroyed", transform, barkHistory);
        }
    }

    /// <summary>
    /// Removing the handlers after the final bark stops the destroyed unit from reacting to later
    /// game events. The game manager handlers are removed before the null check on unit.
    /// </summary>
    public void onShipDestroyed(object sender, System.EventArgs e)
    {
        DialogueManager.Bark("Barks/Destroyed", transform, barkHistory);

        if(gm == null)
        {
            return;
        }
        gm.cellGridManager.GameStarted -= onGameStarted;
        gm.cellGridManager.GameEnded -= onGameEnded;
        gm.OnUnitDestroyed -= onTargetDestroyed;
        gm.OnPortalSpawned -= onPortalsSpawned;
        gm.OnSanityShardBearerSpawned -= onSanityBearerSpawned;
        gm.OnCreditBearerSpawned -= onCreditBearerSpawned;
        gm.OnDiceBearerBearerSpawned -= onDiceBearerSpawned;
        gm.OnEnergyDeducted -= onEnergyDeducted;

        if (unit == null)
        {
            return;
        }

        unit.UnitFired -= onUnitFired;
        unit.ShieldAttacked -= onShieldAttacked;
        unit.ArmorAttacked -= onUnitArmorDamage;
        unit.ShieldReplinished -= onUnitShieldReplenish;
        unit.gameObject.GetComponent<ShipDestroyedStasisField>().OnStasisField -= onUnitStasisField;
        unit.UnitDestroyed -= onShipDestroyed;
    }

    public void onUnitStasisField(object sender, System.EventArgs e)
    {
        DialogueManager.Bark("Barks/Stasis", transform, barkHistory);
    }

    public void onUnitShieldReplenish(object sender, System.EventArgs e)
    {
        if (UnityEngine.Random.Range(0, 100) < 5)
        {
            DialogueManager.Bark("Barks/ShieldReplenished", transform, barkHistory);
        }
    }

    /// <summary>
    /// These checks are independent, so one hit can request a friendly-fire bark, a payload bark
    /// and a damage bark. The sender is cast to BaseShip, and the payload bark depends on whether
    /// armor is below 4.
    /// </summary>
    public void onUnitArmorDamage(object sender, AttackEventArgs e)
    {
        if(e.Attacker != null && e.Attacker.PlayerNumber == 0)
        {
            DialogueManager.Bark("Barks/FriendlyAttack", transform, barkHistory);
        }
        if (((BaseShip)sender).getInternalID() == "payload")
        {
            if (e.Defender.currentArmor < 4)
            {
                DialogueManager.Bark("Barks/Payload Dying", transform, barkHistory);
            }
            else
            {
                DialogueManager.Bark("Barks/Payload Damaged", transform, barkHistory);
            }
        }
        // Damage over 15 always barks; otherwise there is a 55% chance.
        if(e.Damage > 15)
        {
            DialogueManager.Bark("Barks/HighDamage Received", transform, barkHistory);
        }
        else if (UnityEngine.Random.Range(0, 100) < 55)
        {
            DialogueManager.Bark("Barks/HP damaged", transform, barkHistory);
        }
    }

    public void onUnitFired(object sender, System.EventArgs e)
    {
        if (UnityEngine.Random.Range(0, 100) < 5)
        {
            DialogueManager.Bark("Barks/attacked", transform, barkHistory);
        }
    }

    /// <summary>
    /// The friendly-fire bark ignores the roll. Only rolls 0 to 20 pass the &gt; 20 check, a 21%
    /// chance, and then an emptied shield picks the ShieldDown bark.
    /// </summary>
    public void onShieldAttacked(object sender, AttackEventArgs e)
    {
        if (e.Attacker != null && e.Attacker.PlayerNumber == 0)
        {
            DialogueManager.Bark("Barks/FriendlyAttack", transform, barkHistory);
        }
        if(UnityEngine.Random.Range(0, 100) > 20)
        {
            return;
        }
        if (unit.currentShield != 0)
        {
            DialogueManager.Bark("Barks/shield damaged", transform, barkHistory);
        }
        else
        {
            DialogueManager.Bark("Barks/ShieldDown", transform, barkHistory);
        }
    }

    public void onGameStarted(object sender, EventArgs e)
    {
        StartCoroutine("onGameStartedBark");
    }

    /// <summary>
    /// Waits 1.5 seconds after the game starts, then barks with a 20% chance.
    /// </summary>
    private IEnumerator onGameStartedBark()
    {
        yield return new WaitForSeconds(1.5f);
        if (UnityEngine.Random.Range(0, 100) < 20)
        {
            DialogueManager.Bark("Barks/CombatStarted", transform, barkHistory);
        }
    }

    /// <summary>
    /// The event args are cast with as, and the first winning player being player 0 selects the Won
    /// bark.
    /// </summary>
    public void onGameEnded(object sender, EventArgs e)
    {
        GameEndedArgs args = e as GameEndedArgs;
        if(args.gameResult.WinningPlayers[0] == 0)
        {
            DialogueManager.Bark("Barks/Won", transform, barkHistory);
        }
        else
        {
            DialogueManager.Bark("Barks/Lost", transform, barkHistory);
        }
    }

    void Update()
    {

    }
}
