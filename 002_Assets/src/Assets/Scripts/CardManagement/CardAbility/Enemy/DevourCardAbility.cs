/*
 * Runs an enemy that steals a random card from the player when it spawns, counts down three of its
 * turns and then escapes with it. If it is destroyed first, the card goes back to the player.
 * Start picks the card from the deck, hand and discard pile and plays a coroutine that shows the
 * card, removes it from all three piles and parks it at the hidden card location. Hovering the
 * enemy previews the stolen card at an anchor. Escaping also removes the card from the initial
 * deck. Card interactability is turned off during the steal animation and restored when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.Feedbacks;
using TbsFramework.Cells;
using TbsFramework.Grid;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Rendering;

namespace TbsFramework.Units.Abilities
{
    public class DevourCardAbility : AttackAbility, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
    {
     
        private CellGrid cellGrid;
        /// <summary>
        /// Counts qualifying Act calls, from 0 unless set in the Inspector. It drives the Animator
        /// and the remaining-turns display.
        /// </summary>
        public int numberOfTurns;
        public PlayerManager pm;
        private bool givereward = true;
        public GameObject canvasSmall;
        public GameManager gm;


        public PyramidEnrage enrage;


        /// <summary>
        /// Stays null when all three piles were empty at spawn. Every handler below then does
        /// nothing with a card.
        /// </summary>
        public Card cardToDevour;
        public SpriteRenderer icon;
        public GameObject cardFloatAnchor;
        
        
        protected override void Start()
        {
            base.Start();
           
            enrage = gameObject.GetComponent<PyramidEnrage>();
            unit.UnitDestroyed += onUnitDestroyed;
            pm = ReferenceManager.instance.playerManager;
            string floatTextTitle = LocalHelper.GetValueForKeyInEnemy("carddevoureregg");
            popupTextManager.spawnText(floatTextTitle, unit.transform,"string");
            gm = ReferenceManager.instance.gameManager;
            gm.onCardDevourerSpawned();
            
            unit.numberOfTurns = 3;
            unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
                
            selectCardToDevour();
            if (cardToDevour!=null)
            {
                StartCoroutine(nameof(animateDevour));
            }    
           
            
           
           
        }

        /// <summary>
        /// Set on escape so hovering can no longer bring the card into view.
        /// </summary>
        private bool isEscaping;
        private IEnumerator animateDevour()
        {
            
           
            // About 3.5 s of waits run between disabling and re-enabling card interaction.
            yield return new WaitForSeconds(1f);
            
            cardToDevour.GetComponent<SortingGroup>().sortingOrder = 20;
           
            cardToDevour.transform.position = gm.CardsHiddenLocation.position;
            SoundEffectManager.instance.cardDevourerSteal();
            gm.disableCardInteractability();
            gm.cardDisplayController.resetShelf();
            // Resets the shelf and shelves only the stolen card so the player sees what is taken.
            gm.cardDisplayController.shelveCards(new List<Card>(){cardToDevour});
            
            yield return new WaitForSeconds(1.5f);

            icon.DOFade(1f, 1f).SetDelay(1f);
            

            
            //make sure card is not in hand, deck or discard pile
            gm.cardManager.cardsInHand.Remove(cardToDevour);
            gm.cardManager.deck.Remove(cardToDevour);
            gm.cardManager.discardPile.Remove(cardToDevour);
            cardToDevour.GetComponent<CardShelved>().unShelfIt();
            cardToDevour.transform.SetParent(gm.cardsParent.transform);
            // Spawns the discard animation aimed at this enemy to show the card flying into it.
            Instantiate(cardToDevour.GetComponent<CardDiscardedAnimation>().cardDiscardedPrefab,
                    cardToDevour.transform.position, Quaternion.Euler(0, 0, 90))
                .GetComponent<CardDiscardedAnimation>().targetGO = this.gameObject;
            
            
            cardToDevour.GetComponent<PreviewCard>().spriteTrail.enabled = false;
            SoundEffectManager.instance.cardDevourerWhoosh();
            gm.cardsParent.transform.InverseTransformPoint(gm.CardsHiddenLocation.position);
            cardToDevour.transform.localPosition =
                gm.CardsHiddenLocation.position;
            
            cardToDevour.transform.position = gm.CardsHiddenLocation.position;
                    
            yield return new WaitForSeconds(1f);

           
            string floatTextTitle = LocalHelper.GetValueForKeyInUI("card_devoured");
            popupTextManager.spawnText(floatTextTitle, unit.transform,"string");

            SoundEffectManager.instance.cardDevourerNom();
            // The popup appears and card input returns only after the final 1 s wait.
            gm.enableCardInteractability();
        }
        
        
        public void selectCardToDevour()
        {
            List<Card> potentialStolenCards = new List<Card>();
            // All three piles are pooled, so every card in deck, hand or discard has the same
            // chance.
            potentialStolenCards.AddRange(gm.cardManager.deck);
            potentialStolenCards.AddRange(gm.cardManager.cardsInHand);
            potentialStolenCards.AddRange(gm.cardManager.discardPile);

            if (potentialStolenCards.Count>0)
            {
                Card chosenCard = potentialStolenCards[RandomManager.instance.gmRandom.Next(0, potentialStolenCards.Count)];
                // The chosen card is looked up again by cardID in the deck, then the hand, then
                // the discard pile. The first pile that yields a match supplies the card.
                cardToDevour = gm.cardManager.getCardByCardID(gm.cardManager.deck, chosenCard.cardID);
                if (cardToDevour == null)
                {
                    cardToDevour = gm.cardManager.getCardByCardID(gm.cardManager.cardsInHand, chosenCard.cardID);
                }

                if (cardToDevour == null)
                {
                    cardToDevour = gm.cardManager.getCardByCardID(gm.cardManager.discardPile, chosenCard.cardID);
                }
            }
            
        }


        public void onUnitDestroyed(object sender, AttackEventArgs e)
        {
            if (!givereward)
            {
                return;
            }

            // Without a stolen card there is nothing to return.
            if (cardToDevour==null)
            {
                return;
            }
            
            string returnCardText = LocalHelper.GetValueForKeyInUI("returning_card");
            popupTextManager.spawnText(returnCardText+cardToDevour.GetComponent<Card>().GetCardTitle(), unit.transform,"string");
            
            // Hands the card back through the card manager and fades out the icon shown since the
            // steal.
            gm.cardManager.returnCardFromDevourer(cardToDevour);

            icon.DOFade(0f, 1f);
            
        }

        public void applyMissileDamage(object sender, System.EventArgs e)
        {
            ((Missile)sender).targetUnit.DefendHandler(((Missile)sender).actorUnit, getAttackDamage(((Missile)sender).targetUnit), AttackType.OTHER, bypassShield: false);
        }

    

        /// <summary>
        /// The countdown is the same as the other escaping enemies: the first two qualifying calls
        /// show 2 and then 1 turns left, and the third escapes.
        /// </summary>
        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                this.cellGrid = cellGrid;
                target = UnitToAttack.gameObject;
                unit.ActionPoints = 0;
                numberOfTurns++;
                unit.unitSprite.GetComponent<Animator>().SetInteger("Turns", numberOfTurns);
               
                if (numberOfTurns<3)
                {
                    

                    int turnsLeft = 3 - numberOfTurns;
                    unit.numberOfTurns = turnsLeft;
                    unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
                    
                    if (turnsLeft==2)
                    {
                        SoundEffectManager.instance.cardDevourerTMinusTwo(); 
                    }else if (turnsLeft==1)
                    {
                        SoundEffectManager.instance.cardDevourerTMinusOne();
                    }else if (turnsLeft==0)
                    {
                        SoundEffectManager.instance.cardDevourerTimeIsNow();
                    }
                    
                    string floatTextTitle = LocalHelper.GetValueForKeyInUI("countdown");
                    popupTextManager.spawnText(floatTextTitle+turnsLeft.ToString(), unit.transform,"string");
                    yield return new WaitForSeconds(.5f);  
                }
                else
                {
                    //ESCAPE
                    
                    
                    string floatTextTitle = LocalHelper.GetValueForKeyInUI("escaping");
                    // Set before unshelving so a pointer enter during the escape does not show the
                    // card again.
                    isEscaping = true;
                    // Takes back a hover preview and hides the card before the unit fades out.
                    cardToDevour.GetComponent<CardShelved>().unShelfIt();
                    cardToDevour.transform.position = gm.CardsHiddenLocation.transform.position;
                    popupTextManager.spawnText(floatTextTitle, unit.transform,"string");
                    // Cleared so the destruction that follows does not return the card.
                    givereward = false;

                    this.unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0f,1f);
                    canvasSmall.SetActive(false);
                    // Here fire() removes the card from the initial deck, so the loss outlasts
                    // this battle.
                    fire();
                    yield return new WaitForSeconds(1f);
                    unit.invokeUnitSelfDestroyed();
                    Invoke(nameof(destroySelf),.1f);
                }
                
               
              
            }
            

            yield return null;
        }

        public void destroySelf()
        {
            Destroy(gameObject);
        }
        protected override void fireAttack()
        {
            
        }

        public override void fire()
        {
            // Looks the card up by cardID in initialDeck and removes whatever that returns.
            Card cardToSteal = gm.cardManager.getCardByCardID(gm.cardManager.initialDeck, cardToDevour.cardID);
            gm.cardManager.initialDeck.Remove(cardToSteal);
        }

        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // No preview while the grid is targeting, during the escape, or when nothing was
            // stolen.
            if (ReferenceManager.instance.cellGrid.isTargeting || isEscaping)
            {
                return;
            }
            if (cardToDevour==null)
            {
                return;
            }

            cardToDevour.transform.position = cardFloatAnchor.transform.position;
            cardToDevour.disableInteractability();
            // Moves the card to the float anchor, blocks clicks on it and shelves it there with
            // the value 4.
            cardToDevour.GetComponent<CardShelved>().shelveIt(cardFloatAnchor,4);
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Exit handling runs even while escaping and always puts the card back at the hidden
            // location.
            if (cardToDevour==null)
            {
                return;
            }

            cardToDevour.GetComponent<CardShelved>().unShelfIt();
            cardToDevour.transform.position = gm.CardsHiddenLocation.transform.position;
        }
    }
}
