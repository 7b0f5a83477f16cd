/*
 * Adds 1 to the range of ATTACK cards played by the artifact's own unit. CanTrigger and
 * rangeModifierInterface apply identical checks, so both agree on when the bonus applies.
 */
using TbsFramework.Units;
using UnityEngine;

public class Extender : ArtifactBase, CardRangeModifierInterface
{
    public override bool CanTrigger(Targeting targeting)
    {
        if (!isActive())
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

        if (targeting.card.getCardType() == Card.CardType.ATTACK)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a delta added to range and ignores the range argument. A 3-range attack card becomes
    /// 4, while a null card or any other card type gets 0.
    /// </summary>
    public int rangeModifierInterface(int range, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (!isActive())
        {
            return 0;
        }

        if (actorUnit != unit)
        {
            return 0;
        }

        if (card == null)
        {
            return 0;
        }

        if (card.getCardType() == Card.CardType.ATTACK)
        {
            return 1;
        }

        return 0;
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.EXPEDITIONARIES;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
