/*
 * Adds 1 damage to attacks that the owning unit makes with Rapid attack cards, and CanTrigger
 * reports when that bonus applies. Both checks use IsRapidAttackCard, which requires card type
 * ATTACK and a keyword exactly equal to "Rapid".
 */
using System.Linq;
using TbsFramework.Units;

public class Trigger : ArtifactBase, CardDamageModifierInterface
{
    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.EXPEDITIONARIES;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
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

        // Targeting without a card never triggers, even for this unit.
        if (targeting.card == null)
        {
            return false;
        }
        
        if (IsRapidAttackCard(targeting.card))
        {
            return true;
        }
        return false;
        
    }
    
    private bool IsRapidAttackCard(Card card)
    {
        var hasRapidKeyword = card.keywordsUIManager.Keywords.Where(x => x.keyword == "Rapid").ToList().Count > 0;

        if (card != null && card.getCardType() == Card.CardType.ATTACK && hasRapidKeyword)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns an additive 1 or 0. The damage and target are not read, and a null card, the default
    /// for callers without one, gives 0.
    /// </summary>
    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card = null)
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

        if (IsRapidAttackCard(card))
        {
            return 1;
        }

        return 0;
    }
    
    
}
