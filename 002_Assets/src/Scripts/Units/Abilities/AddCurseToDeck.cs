/*
 * Adds curse cards to the player's deck after a delay. Start schedules addCards after delay
 * seconds. addCards creates numberOfCurseCards cards named cardName at this object's position,
 * parents them under the game's card holder, activates them, marks them unplayed and hands the
 * whole list to the deck in one call.
 */
using System.Collections.Generic;
using GalvoLia.Common.Patterns;
using GalvoLia.CLog.Core;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class AddCurseToDeck : MonoBehaviour
    {
        public int numberOfCurseCards = 2;
        public string cardName = "malfunction";
        public float delay = 1;
        protected GameManager gm;
        protected CLogger logger;

        protected virtual void Start()
        {
            logger = CLogManager.Instance.GetLogger(this);
            Invoke("addCards", delay);

        }

        public void addCards()
        {
            logger.Info($"Adding curses to hand : {numberOfCurseCards} {cardName}");
            // The game manager is looked up at call time, after the delay.
            gm = ReferenceManager.instance.gameManager;
            List<Card> cards = new List<Card>();
            for (int i = 0; i < numberOfCurseCards ;i++)
            {
                Card card = gm.cardManager.createCardFromName(cardName).GetComponent<Card>();
                card.transform.position = transform.position;
                Transform cardTransform = card.transform;
                cardTransform.SetParent(gm.cardsParent.transform);
                cardTransform.parent = gm.cardsParent.transform;
                card.gameObject.SetActive(true);
                card.hasBeenPlayed = false;
                cards.Add(card);
            }
            gm.addCardsToDeck(cards, true);
        }
    }
}
