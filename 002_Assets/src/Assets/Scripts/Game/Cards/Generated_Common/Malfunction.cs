/// <summary>
/// Status card that only pays its heat cost when played. Its stat setup subscribes the inherited
/// turnEnded handler to the grid's TurnEnded event and skips that when no grid is set.
/// </summary>
public class Malfunction : Card
{
    public override void Start()
    {
        base.Start();
    }

    public override void cardAction()
    {
        base.cardAction();

        addHeatCost();
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
    }

    public override void initCardStats(bool addToKeywords = false)
    {
        if(cellGrid == null)
        {
            return;
        }
        cellGrid.TurnEnded += turnEnded;
    }

    public override CardType getCardType()
    {
        return CardType.STATUS;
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
