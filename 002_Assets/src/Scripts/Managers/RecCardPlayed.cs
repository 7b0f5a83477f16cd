/*
 * Keeps two lists of played cards: one is emptied at every turn end and the other lasts for the
 * battle. Start hooks the game manager's card-played event and the grid's turn-end event, and
 * OnDestroy unhooks them. OnEnable registers the recorder in the ReferenceManager before that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the cards played during the current turn (and the whole battle), for the artifacts that count them.
/// </summary>
public class RecCardPlayed : MonoBehaviour
{
    public List<Card> cardsPlayedThisTurn = new List<Card>();
    public List<Card> cardsPlayedThisBattle = new List<Card>();

    private GameManager gm;

    private void OnEnable()
    {
        ReferenceManager.instance.recCardPlayed = this;
    }

    private void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        gm.OnCardPlayed += onCardPlayed;
        ReferenceManager.instance.cellGrid.TurnEnded += onTurnEnded;
    }

    private void OnDestroy()
    {
        if (gm != null)
        {
            gm.OnCardPlayed -= onCardPlayed;
        }
        if (ReferenceManager.instance.cellGrid != null)
        {
            ReferenceManager.instance.cellGrid.TurnEnded -= onTurnEnded;
        }
    }

    private void onCardPlayed(object sender, EventArgs e)
    {
        // The card comes from CardPlayedArgs when that carries one, otherwise from the sender;
        // when neither yields a card, nothing is recorded.
        Card card = e is CardPlayedArgs args && args.card != null ? args.card : sender as Card;
        if (card == null)
        {
            return;
        }
        cardsPlayedThisTurn.Add(card);
        cardsPlayedThisBattle.Add(card);
    }

    private void onTurnEnded(object sender, EventArgs e)
    {
        cardsPlayedThisTurn.Clear();
    }
}
