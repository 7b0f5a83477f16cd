/*
 * Overheat rules for the artifact's unit. While heat is above capacity, attack cards deal 2 more
 * damage, and shots other than mines also deal 2 OVERHEAT damage to the unit itself. The attack
 * card whose own heat cost pushes the unit over capacity is stored in overheatCard and exempt from
 * both, so bonus and penalty begin with the next attack. Other handlers show overheat enter and
 * exit popups, toggle the sprite's animator flag and report the 20-heat achievement.
 */
using System;
using TbsFramework.Units;
using UnityEngine;

public class Jar : ArtifactBase, CardDamageModifierInterface
{
    public bool overHeating = false;
    private Card overheatCard = null;

    public override void Initialize()
    {
        base.Initialize();

        ((BaseUnit) unit).OnShipExitOverheat += onShipExitOverheat;
        ((BaseUnit) unit).UnitHeatGained += OnUnitHeatGained;
        ((BaseUnit) unit).OnShipOverheat += onShipOverheat;
        gameManager.UnitFired += unitFired;

        gameManager.OnCardPlayed += GameManagerOnOnCardPlayed;
    }

    /// <summary>
    /// Not gated by isActive, so the achievement check runs whether or not the artifact is active.
    /// </summary>
    void OnUnitHeatGained(object sender, HeatEventArgs e)
    {
        if (((BaseUnit) unit).currentHeat >= 20)
        {
            ReferenceManager.instance.achievementManager.TriggerOverHeat20();
        }
    }

    void OnDestroy()
    {
        if (unit != null)
        {
            ((BaseUnit) unit).OnShipExitOverheat -= onShipExitOverheat;
            ((BaseUnit) unit).OnShipOverheat -= onShipOverheat;
        }

        if (gameManager != null)
        {
            gameManager.UnitFired -= unitFired;
            gameManager.OnCardPlayed -= GameManagerOnOnCardPlayed;
        }
    }

    void GameManagerOnOnCardPlayed(object sender, System.EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        var arg = (CardPlayedArgs) e;

        if (arg.actorUnit != unit)
        {
            return;
        }

        // Cleared on each card this unit plays, so only the most recent card can be exempt.
        overheatCard = null;
        var s = (BaseUnit) unit;

        // The card's heat cost is passed through GetHeatAdded before the comparison instead of
        // being used raw.
        var heatCost = s.GetHeatAdded(arg.card.getHeatCost());
        var currentHeat = s.currentHeat;

        // If the unit is already overheated, nothing is recorded, so this card gets both the bonus
        // and the penalty.
        if (s.currentHeat > s.getHeatCapacity())
        {
            return;
        }

        // Example: capacity 10, heat 8 and added heat 3 give 11 > 10, so this attack card is
        // recorded. At heat 7 the total is exactly 10 and nothing is recorded.
        if (currentHeat + heatCost > s.getHeatCapacity() && arg.card.getCardType() == Card.CardType.ATTACK)
        {
            overheatCard = arg.card;
        }
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (targeting.actorUnit == null)
        {
            return false;
        }

        if (targeting.actorUnit != unit)
        {
            return false;
        }

        if (targeting.card == null)
        {
            return false;
        }

        // Compares current heat with capacity and excludes the recorded card, the same tests
        // damageModifier applies.
        return targeting.actorUnit.currentHeat > targeting.actorUnit.getHeatCapacity() &&
               targeting.card.getCardType() == Card.CardType.ATTACK &&
               overheatCard != targeting.card;
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (!isActive())
        {
            return 0;
        }

        if (actorUnit != unit || null == actorUnit)
        {
            return 0;
        }

        // A null card passes this test, so attacks without a card also get the bonus while
        // overheated.
        if (card != null && card.getCardType() != Card.CardType.ATTACK)
        {
            return 0;
        }

        var s = (BaseUnit) actorUnit;

        if (s.currentHeat > s.getHeatCapacity())
        {
            if (card == overheatCard && overheatCard != null)
            {
                return 0; // cant use the first card played when overheat artifact is in play
            }

            logger.Info("Adding +2 damage : unit is overheated");

            // Returned as an increment to damage, not a total.
            return 2;
        }

        return 0;
    }

    public void onShipExitOverheat(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        var value = LocalHelper.GetValueForKeyInUI("exited_overheat");

        popupText(value);
        unit.unitSprite.GetComponent<Animator>().SetBool("overheated", false);
        overHeating = false;
    }

    public void unitFired(object sender, TbsFramework.Units.FiredEventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        if (e.Attacker != unit || e.AttackType == AttackType.MINE)
        {
            return;
        }

        var x = (BaseUnit) e.Attacker;
        if (x.currentHeat > x.getHeatCapacity())
        {
            if (e.Card == overheatCard && overheatCard != null)
            {
                return; // cant use the first card played when overheat artifact is in play
            }

            // A shot tied to a card that has not yet been played is skipped.
            if (e.Card != null && !e.Card.hasBeenPlayed)
            {
                return;
            }

            // The null attacker and OVERHEAT type mark this damage as self-inflicted.
            unit.DefendHandler(null, 2, AttackType.OVERHEAT, false);
        }
    }

    public void onShipOverheat(object sender, EventArgs e)
    {
        if (!isActive())
        {
            return;
        }

        var value = LocalHelper.GetValueForKeyInUI("entered_overheat");
        popupText(value);

        unit.unitSprite.GetComponent<Animator>().SetBool("overheated", true);

        // Uses the same 20-heat threshold as the heat-gained handler.
        if (((BaseUnit) unit).currentHeat >= 20)
        {
            ReferenceManager.instance.achievementManager.TriggerOverHeat20();
        }
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.COUNTER_HORROR;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.COMMON;
    }
}
