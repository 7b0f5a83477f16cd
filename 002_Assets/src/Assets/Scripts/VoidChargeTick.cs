using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Void charge (a global effect, on no unit): the next attack card that a player ship plays deals double damage;
/// each such card spends a stack.
/// </summary>
public class VoidChargeTick : BaseStatusEffect, CardMultiplierInterface
{
    private GameManager gm;

    public override void Start()
    {
        // Set before base.Start so the effect always begins with at least one stack.
        if (stack < 1)
        {
            stack = 1;
        }
        base.Start();
        statusType = StatusType.Positive;
        gm = ReferenceManager.instance.gameManager;
        gm.OnCardPlayed += cardPlayed;
    }

    private void cardPlayed(object sender, EventArgs e)
    {
        // Unity reports a destroyed component as null. Events whose args are not CardPlayedArgs
        // are ignored.
        if (this == null || stack <= 0 || !(e is CardPlayedArgs args) || args.card == null)
        {
            return;
        }

        if (args.card.getCardType() != Card.CardType.ATTACK || !isPlayerShip(args.actorUnit))
        {
            return;
        }

        tick();
        OnStackRemoved?.Invoke(this, EventArgs.Empty);
    }

    private static bool isPlayerShip(Unit actor)
    {
        // A card with no actor counts as the player's, so it both spends a stack and gets the
        // bonus.
        return actor == null || actor.PlayerNumber == 0;
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        // Returns 1 only for a player attack card while stacks remain; otherwise 0.
        if (stack <= 0 || card == null || card.getCardType() != Card.CardType.ATTACK)
        {
            return 0;
        }
        return isPlayerShip(actorUnit) ? 1 : 0;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (gm != null)
        {
            gm.OnCardPlayed -= cardPlayed;
        }
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        // spent by attack cards, not by the turns
    }
}
