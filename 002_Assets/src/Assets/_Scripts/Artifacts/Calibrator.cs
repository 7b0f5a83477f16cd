/*
 * Counts attack cards with the Cannon keyword played by the artifact's unit and gives a multiplier
 * of 1 once two have been counted. onCardPlayed keeps the count in counter, wrapping it back to
 * zero after the third play, while damageModifier and CanTrigger read counter to decide whether
 * the next Cannon attack is boosted.
 */
using System;
using System.Linq;
using UnityEngine;

public class Calibrator : ArtifactBase, CardMultiplierInterface
{
    public override void Initialize()
    {
        base.Initialize();
        this.gameManager.OnCardPlayed += this.onCardPlayed;
    }

    private void OnDestroy()
    {
        if (this.gameManager != null)
            this.gameManager.OnCardPlayed -= this.onCardPlayed;
    }

    public override bool CanTrigger(Targeting targeting)
    {
        if (targeting.actorUnit != this.unit || !this.isActive() || this.counter != 2)
            return false;
        // A card has Cannon when any of its UI keywords is exactly "Cannon".
        bool hasCannon = targeting.card != null && targeting.card.keywordsUIManager.Keywords.Where(x => x.keyword=="Cannon").ToList().Count > 0;
        if (targeting.card != null && targeting.card.getCardType() == Card.CardType.ATTACK && hasCannon)
            return true;
        return false;
    }

    public void onCardPlayed(object sender, EventArgs e)
    {
        CardPlayedArgs cardPlayedArgs = (CardPlayedArgs) e;
        var hasCannon = cardPlayedArgs.card.keywordsUIManager.Keywords.Where(x => x.keyword=="Cannon").ToList().Count > 0;
        if (cardPlayedArgs.card != null && cardPlayedArgs.card.getCardType() == Card.CardType.ATTACK && hasCannon && cardPlayedArgs.actorUnit == this.unit)
        {
            // The counter runs 1, then 2; the third matching play raises it to 3, which is above
            // 2, so it is reset to 0 and counting starts over.
            this.incrementCounter();
            if (this.counter <= 2)
                return;
            this.resetCounter();
        }
    }

    /// <summary>
    /// Returns 1 only while counter is 2, the actor is this unit and the card has the Cannon
    /// keyword; otherwise 0.
    /// </summary>
    public int damageModifier(int damage, TbsFramework.Units.Unit actorUnit, TbsFramework.Units.Unit targetUnit, Card card)
    {
        if (this.counter < 2)
            return 0;
        if (actorUnit != this.unit)
            return 0;
        var hasCannon = card.keywordsUIManager.Keywords.Where(x => x.keyword=="Cannon").ToList().Count > 0;
        if (!hasCannon)
            return 0;
        this.logger.Info("Two canons cards played, doubling damage of the third");
        return 1;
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
