/*
 * Curse card that, when it is among the cards discarded at end of turn, deals 1 damage to a random
 * asteroid twice. Playing it only runs the base action and adds heat cost.
 */
using System;
using TbsFramework.Cells;
using TbsFramework.Grid.GridEvents;
using TbsFramework.Units;
using UnityEngine;

public class Detonation : Card
{
    public override void Start()
    {
        base.Start();
        
        // The discard handler is attached only when a game manager exists.
        if (gm != null)
        {
            gm.BeforePlayerEndTurnHandDiscard += GmOnBeforePlayerEndTurnHandDiscard;
        }
        
    }

    private void GmOnBeforePlayerEndTurnHandDiscard(object sender, PlayTurnDiscardEvents e)
    {
        // The sound plays on every end-of-turn discard, before either of the checks below.
        SoundEffectManager.instance.curseCardTrigger();
        var asteroids = gm.cellGridManager.GetAsteroids();
        if (asteroids.Count == 0)
        {
            return;
        }
        
        if (e.cards.Contains(this))
        {
            // Next's upper bound is exclusive, so the index stays inside the list.
            var randomAsteroid = asteroids[RandomManager.instance.gmRandom.Next(0, asteroids.Count)];
            if (randomAsteroid != null)
            {
                randomAsteroid.DefendHandler(null, 1, AttackType.OTHER, false);
            }

            // The list is fetched again because the first hit may have removed an asteroid. The
            // second pick can land on the same asteroid as the first.
            asteroids = gm.cellGridManager.GetAsteroids();
            if (asteroids.Count == 0)
            {
                return;
            }

            randomAsteroid = asteroids[RandomManager.instance.gmRandom.Next(0, asteroids.Count)];
            if (randomAsteroid != null)
            {
                randomAsteroid.DefendHandler(null, 1, AttackType.OTHER, false);
            }

        }
    }

    public override void cardAction()
    {
        base.cardAction();
        
        addHeatCost();
    }

    public override void applyDamage(System.Object sender, EventArgs e)
    {
        
    }

    public override void upgradeCard()
    {
        base.upgradeCard();

        

    }

    public override CardType getCardType()
    {
        return CardType.CURSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.JINXED;
    }
}
