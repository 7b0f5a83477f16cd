/*
 * Event payload types raised around card play, discards and unit teleports. Each one stores the
 * references handed to its constructor in public fields, so receivers work on the same List, Card,
 * Unit and Cell objects the sender holds.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;

public class PlayTurnDiscardEvents : EventArgs
{
    public List<Card> cards;

    public PlayTurnDiscardEvents(List<Card> cards)
    {
        this.cards = cards;
    }
}

public class CardPlayedArgs : EventArgs
{
    public Card card;
    public Unit actorUnit;
    public Unit targetedUnit;

    /// <summary>
    /// This overload leaves actorUnit and targetedUnit null, so handlers must check them before
    /// use.
    /// </summary>
    public CardPlayedArgs(Card card)
    {
        this.card = card;
    }

    public CardPlayedArgs(Card card, Unit actorUnit, Unit targetedUnit)
    {
        this.card = card;
        this.actorUnit = actorUnit;
        this.targetedUnit = targetedUnit;
    }
}

public class OnTeleportEventArgs : EventArgs
{
    public Unit unit;
    public Cell originCell;
    public Cell destinationCell;

    public OnTeleportEventArgs(Unit u, Cell o, Cell d)
    {
        unit = u;
        originCell = o;
        destinationCell = d;
    }
}
