/*
 * Counts ATTACK cards played by the owning unit and grants bonus damage around the third one.
 * onCardPlayed advances the counter. CanTrigger and damageModifier both read the counter while it
 * sits at ATTACK_THRESHOLD. Once a later attack pushes it past the threshold, the played card gets
 * +2 damageAddition and the counter resets.
 */
using TbsFramework.Units;

public class RapidFire : ArtifactBase, CardDamageModifierInterface
{
    /// <summary>
    /// Shared by every instance. CanTrigger and damageModifier compare the counter to it exactly,
    /// while onCardPlayed fires only when the counter is greater than it.
    /// </summary>
    private static int ATTACK_THRESHOLD = 3;

    private int ADDED_DAMAGE = 2;

    public override void Initialize()
    {
        base.Initialize();
        gameManager.OnCardPlayed += onCardPlayed;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.OnCardPlayed -= onCardPlayed;
        }
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (targeting.actorUnit != unit)
        {
            return false;
        }

        if (!isActive())
        {
            return false;
        }

        if (counter != ATTACK_THRESHOLD)
        {
            return false;
        }

        if (targeting.card != null && targeting.card.getCardType() == Card.CardType.ATTACK)
        {
            return true;
        }

        return false;
    }

    public void onCardPlayed(object sender, System.EventArgs e)
    {
        if (isActive() == false)
        {
            return;
        }

        var r = (CardPlayedArgs)e;
        if (r.card.getCardType() == Card.CardType.ATTACK && r.actorUnit != null && r.actorUnit == unit)
        {
            incrementCounter();
            // With a threshold of 3 this is the fourth counted attack: a counter of 4 is greater
            // than 3, so the card gains damage and the counter resets.
            if (counter > ATTACK_THRESHOLD)
            {
                r.card.damageAddition += 2;
                resetCounter();
            }
        }
    }

    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if (isActive() == false)
        {
            return 0;
        }

        if (actorUnit != unit)
        {
            return 0;
        }

        if (recCardPlayed == null)
        {
            return 0;
        }

        if (counter == ATTACK_THRESHOLD)
        {
            logger.Info("Three attacks played, deal extra damage");
            return ADDED_DAMAGE;
        }

        return 0;
    }
}
