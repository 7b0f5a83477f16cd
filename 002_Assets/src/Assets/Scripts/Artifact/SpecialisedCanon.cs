/*
 * Counts the armor damage dealt by this artifact's own unit and turns every 10 points into a card.
 * The game manager's ArmorAttacked event drives it, and OnDestroy detaches the handler. Once the
 * count reaches 10 or more, one cannon-type card is drawn to hand, the artifact name pops up, and
 * the count is reset.
 */
using UnityEngine;

public class SpecialisedCanon : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
        gameManager.ArmorAttacked += ArmorAttacked;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.ArmorAttacked -= ArmorAttacked;
        }
    }

    public void ArmorAttacked(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        if (!isActive())
            return;
        if (e.Attacker == null)
        {
            return;
        }

        // Only attacks made by this artifact's own unit, while it belongs to player 0, are
        // counted, and zero-damage hits are skipped.
        if (e.Attacker.PlayerNumber != 0 || e.Attacker != unit || e.Damage == 0)
        {
            return;
        }

        // The counter rises once per damage point, so a 4-damage hit followed by a 7-damage hit
        // crosses the threshold on the second attack.
        for (var i = 0; i < e.Damage; i++)
        {
            incrementCounter();
        }

        if (counter < 10)
        {
            return;
        }
        
        logger.Info("More than 10 damage dealt to armor, drawing a canon card");
        gameManager.drawFromDeckToHandByAttackType(Card.CardAttackType.CANNON, 1);
        popupName();
        resetCounter();
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.CANNON_WARRIORS;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
