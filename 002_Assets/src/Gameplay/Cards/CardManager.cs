/*
 * Tracks the player's cards for a run and for a battle. It keeps a persistent initialDeck used for
 * display and saving, a draw deck, the hand, discard and depleted piles, and battle-only ritual
 * piles. LoadData rebuilds the deck from saved CardData and subscribes to
 * SaveSystem.saveDataApplied; that handler filters the prefab and probability lists down to
 * unlocked entries and then raises DataLoaded. SaveData writes initialDeck back out, pulling
 * custom values from the live copies by cardID. During battle, the pile methods move cards between
 * lists and start each card's move animation, and Shuffle folds the discard pile back into the
 * deck. Reward code picks factions, then cards by rarity, weighted by act and by the persisted
 * roll counters, using RandomManager's random streams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using static ObjectGeneration;
using PixelCrushers;
using RNGNeeds;
using static Unlock;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Implements IDataPersistence through LoadData, SaveData and LoadPriority. OnEnable and OnDisable
/// publish or clear this instance on ReferenceManager, which is how other code reaches it.
/// </summary>
public class CardManager : MonoBehaviour, IDataPersistence
{
    /// <summary>
    /// Read by intializeDefaultDeck when it is called with no list.
    /// </summary>
    [Header("Deck Variables")]
    public List<CardData> defaultDeck = new List<CardData>();
    public List<CardData> siloDefaultDeck = new List<CardData>();
    public List<CardData> boundDefaultDeck = new List<CardData>();
    public List<CardData> echoDefaultDeck = new List<CardData>();
    public List<CardData> severedDefaultDeck = new List<CardData>();
    /// <summary>
    /// After LoadData these are separate clones of the deck cards that share their cardID. Their
    /// index order is the save ID used by upgradeCardBySaveID and getUnupgradedCardNamesFromDeck.
    /// </summary>
    public List<Card> initialDeck = new List<Card>(); // cards that will never be played, are for showing what cards the player has in a list
    /// <summary>
    /// List order is draw order. addCardToDeck inserts at a random position, and Shuffle and
    /// LoadData reorder the whole list.
    /// </summary>
    public List<Card> deck = new List<Card>(); // the main deck
    public List<Card> discardPile = new List<Card>(); // cards that are discarded from the players hand
    public List<Card> cardsInHand = new List<Card>(); // self explanatory
    /// <summary>
    /// Strategy cards and transient cards are never added here, even when depleted.
    /// </summary>
    public List<Card> depletedPile = new List<Card>(); // cards in here are cards that have been removed entirely from the deck
    public List<Card> ritualDeck = new List<Card>(); // cards that are in play during this battle only. This list is not persistent.
    public List<Card> ritualDiscardPile = new List<Card>(); // discard pile for cards in ritual deck.
    /// <summary>
    /// Stays null until LoadData builds it, so getRewardableCardFactions must not run before
    /// loading. JINXED and RITUAL are always stripped from it.
    /// </summary>
    public HashSet<Card.CardFaction> deckFactions; // a list of faction from the cards in the deck.

    public List<GameObject> ritualCardPrefabs;
    /// <summary>
    /// Rebuilt by SaveSystemOnsaveDataApplied from ritualCardPrefabs, keeping only the unlocked
    /// entries.
    /// </summary>
    public List<GameObject> availableRitualCardPrefabs;
    /// <summary>
    /// Raised by removeCardFromInitialDeck with the removed card as sender, before the list
    /// changes.
    /// </summary>
    public EventHandler CardRemoved;

    public List<GameObject> cardPrefabs; // to access all the gameobject card prefabs
    public List<GameObject> availableCardPrefabs; // to access all the gameobject card prefabs that are unlocked
    public List<GameObject> tutorialRewards;
    /// <summary>
    /// The full weighted curse list. availableCurseCards is rebuilt from it with locked entries
    /// dropped and each item's weight kept.
    /// </summary>
    public ProbabilityList<Card> curseCards;
    public ProbabilityList<Card> availableCurseCards;
    /// <summary>
    /// The full weighted status list, filtered into availableStatusCards the same way as the curse
    /// list.
    /// </summary>
    public ProbabilityList<Card> statusCards;
    public ProbabilityList<Card> availableStatusCards;

    /// <summary>
    /// Assigned in both Start and LoadData, because LoadData may run before Start.
    /// </summary>
    private CLogger logger;   

    //persistence
    public bool loadDataOnStart = true;

    #region battle
    // used for battle only
    public GameObject targetLine2d = null;
    public CardCursor cursor;
    public bool battleMode = false;
    /// <summary>
    /// Persisted counter that raises the uncommon weight in getRandomCard by 2 per point.
    /// </summary>
    public int commonCardsRolled = 0;
    /// <summary>
    /// Persisted counter that raises the third rarity weight in getRandomCard by 1.5 per point.
    /// </summary>
    public int rareCardsRolled = 0; // the amount of rare cards that were rolled for the player.
    #endregion



    // reference variables
    public GameManager gm;
    public GameObject discardIconAnchor;
    public GameObject deckIconAnchor;
    /// <summary>
    /// Raised once the unlocked prefab and probability lists have been rebuilt, so listeners can
    /// use them.
    /// </summary>
    public EventHandler DataLoaded;

    #region Battle UI

    public GameObject targetArrow;
    public GameObject unitSelectPrefab;
    public GameObject targetSelectPrefab;
    public Transform cardPlayingLocationLeft;
    public Transform cardPlayingLocationRight;
    #endregion

    // ritual card reference
    public string lastRitualCard;

    #region TEST
    [Header("DEBUG")]
    public List<GameObject> rewardableCardsListDebug;
    #endregion
    
    // Start is called before the first frame update
    void Start()
    {
        // Gets the logger and the shared references once the object starts.
        logger = Singleton<CLogManager>.Instance.GetLogger(this);
        
        cursor = ReferenceManager.instance.cardCursor;
        gm = ReferenceManager.instance.gameManager;

        discardIconAnchor = GameObject.Find("DiscardIconAnchor");
        deckIconAnchor = GameObject.Find("DeckIconAnchor");

        // Battle-only UI is found by scene object name. The two playing locations are dereferenced
        // at once, so they must exist in any scene where battleMode is set.
        if (battleMode == true)
        {
            targetArrow = GameObject.Find("TargetingArrow");
            unitSelectPrefab = GameObject.Find("UnitSelectedCursor");
            targetSelectPrefab = GameObject.Find("TargetSelectedCursor");
            cardPlayingLocationLeft = GameObject.Find("cardPlayingLocationLeft").gameObject.transform;
            cardPlayingLocationRight = GameObject.Find("cardPlayingLocationRight").gameObject.transform;
        }
    }

    public void OnEnable()
    {
        // Registers this manager so other systems can reach it through ReferenceManager.
        ReferenceManager.instance.cardManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.cardManager = null;
    }

    public void enableCardsInteraction()
    {
        foreach (Card card in cardsInHand)
        {
            card.enableInteractability();
        }
    }

    /// <summary>
    /// Copies this run's available factions and drops COUNTER_HORROR, JINXED, RITUAL and every
    /// excluded faction. It orders the rest by random keys from cardsRandom and returns the first
    /// num. If fewer than num remain, the list is shorter; num 0 gives an empty list.
    /// </summary>
    public List<Card.CardFaction> randomRewardableFactions(int num, List<Card.CardFaction> exclude)
    {
        var factions = new List<Card.CardFaction>(ReferenceManager.instance.factionManager.availableFactionsThisRun);
        
        factions.Remove(Card.CardFaction.COUNTER_HORROR);
        factions.Remove(Card.CardFaction.JINXED);
        factions.Remove(Card.CardFaction.RITUAL);
        
        foreach (var f in exclude)
        {
            factions.Remove(f);
        }
        
        factions = factions.OrderBy(x => RandomManager.instance.cardsRandom.Next()).ToList();
        
        return factions.Take(num).ToList();
    }
    
    /// <summary>
    /// Get the list of 5, 6 or 7 factions for the card reampler
    /// Always shows the factions in the deck, and in the case of less than 5 factions, additonal factions are used
    /// Possibly showing up to 7 factions in the case of 6/7 faction decks
    /// </summary>
    public List<Card.CardFaction> getRewardableCardFactions(List<Card.CardFaction> guranteed = null)
    {
        // Starts from the deck's factions and merges in the guaranteed ones. Then it tops up with
        // random other factions: 3 deck factions gain 2 random ones for 5, exactly 5 gain 1 for 6,
        // and 6 or more gain none.
        List<Card.CardFaction> factionList = new List<Card.CardFaction>();
        List<Card.CardFaction> factions = new List<Card.CardFaction>(deckFactions);
        
        // Guaranteed factions are merged without duplicates before counting, so they count toward
        // the 5 and are excluded from the random top-up.
        if (guranteed != null) // append the gurnateded factions if they are guaranteed
            foreach (var f in guranteed)
            {
                if (!factions.Contains(f))
                    factions.Add(f);
            }
        
        factionList.AddRange(factions);

        if (factions.Count == 5) // randomly add 1 faction if the player has 5
        {
            factionList.AddRange(randomRewardableFactions(1, factions));

        }
        else if (factions.Count < 5)
        {
            factionList.AddRange(randomRewardableFactions(5 - factions.Count, factions));
        }

        // Builds a " : "-separated string of the chosen factions purely for the log line.
        string output = "";
        foreach (var f in factionList.ToList())
        {
            output += f.ToString() + " : ";
        }

        logger.Info("Rewardable Factions:" + output);
        return factionList;
    }

    public void disableCardsInteraction()
    {
        foreach (Card card in cardsInHand)
        {
            card.disableInteractability();
        }
    }

    /// <summary>
    /// Ritual cards go to ritualDiscardPile without a move animation. Other cards go to discardPile
    /// and animate toward the discard icon. The hand size is refreshed either way.
    /// </summary>
    public void discardCard(Card card)
    {
        card.DeGlow();
        cardsInHand.Remove(card);
        if (card.gameObject.GetComponent<RitualCard>() != null)
        {
            ritualDiscardPile.Add(card.gameObject.GetComponent<RitualCard>());
        }
        else
        {
            discardPile.Add(card);
            card.MoveToDiscardPile();
        }

        gm.UpdateHandSize();
    }

    /// <summary>
    /// Always leaves the hand and the deck. It is recorded in depletedPile only when it is neither
    /// a strategy card nor transient, so those two kinds simply vanish from every pile.
    /// </summary>
    public void depleteCard(Card card)
    {
        card.DeGlow();
        cardsInHand.Remove(card);
        if (card.getCardType() != Card.CardType.STRATEGY)
        {
            if (!card.transientCard) // don't stick transients in here
            {
                depletedPile.Add(card);   
            }
        }


        deck.Remove(card);
        card.MoveToExhaustPile();
    }

    /// <summary>
    /// Returns a hand card to the deck by appending it to the end of the deck list, then plays the
    /// deck-pile animation.
    /// </summary>
    public void rewindCard(Card card)
    {
        cardsInHand.Remove(card);
        deck.Add(card);
        card.MoveToDeckPile();
    }

    public void removeCardFromHand(Card card)
    {
        cardsInHand.Remove(card);
    }

    public void removeCardsFromHand(List<Card> cards)
    {
        // Removes every hand card that appears in the given list, using reference equality through
        // List.Contains.
        cardsInHand.RemoveAll(cards.Contains);
    }

    public void removeCardFromDeck(Card card)
    {
        deck.Remove(card);
    }

    public void removeCardFromDeplete(Card card)
    {
        depletedPile.Remove(card);
    }

    public void addCardToDeck(Card card)
    {
        // The upper bound of Next is exclusive, so with 3 cards pos is 0 to 3, and 3 appends at
        // the end. An empty deck can only get position 0.
        int pos = RandomManager.instance.battleRandom.Next(0, deck.Count + 1);
        deck.Insert(pos, card);
    }

    public void removeTransient()
    {
        // Every transient card in hand goes through depleteCard, which keeps it out of
        // depletedPile.
        var cardsInHandArray = cardsInHand.ToArray(); // cache the list, so it doesnt change while the foreach is running and break things
        foreach (var card in cardsInHandArray)
        {
            if (card.transientCard)
            {
                depleteCard(card);
            }
        }
    }

    /// <summary>
    /// forceAll ignores cardRemainsInHand. Ritual cards always stay in hand. Transient cards are
    /// depleted, Echo malfunction cards go back into the deck, and everything else is discarded.
    /// </summary>
    public void discardHand(bool forceAll = false)
    {
        var cardsInHandArray = cardsInHand.ToArray(); // cache the list, so it doesnt change while the foreach is running and break things
        foreach (var card in cardsInHandArray)
        {
            if ((forceAll || !card.cardRemainsInHand))
            {
                if (card.gameObject.GetComponent<RitualCard>() == null) // do not discard ritual cards in this stage
                {
                    if (card.transientCard)
                    {
                        depleteCard(card);
                    }
                    else if (card.isMalfunction && gm.playerManager.characterType == PlayerManager.CharacterType.Echo)
                    {
                        // The range excludes deck.Count, so unlike addCardToDeck the malfunction
                        // card is never placed after the last card.
                        deck.Insert((RandomManager.instance.battleRandom.Next(0, deck.Count)), card);
                        cardsInHand.Remove(card);
                        card.MoveToDeckPile();
                    }
                    else
                    {
                        discardCard(card);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the zero-based position of this exact instance in the hand, or -1 when it is not
    /// there.
    /// </summary>
    public int getCardNumberInHand(Card card)
    {
        int counter = 0;
        foreach (Card inHand in cardsInHand)
        {
            if (card == inHand)
            {
                return counter;
            }
            counter++;
        }
        return -1;
    }
    
    /// <summary>
    /// Does nothing while the discard pile is empty, leaving the deck order unchanged. Otherwise it
    /// appends every discard to the deck and reorders the whole deck by random keys from 0 to 99.
    /// </summary>
    public void Shuffle()
    {
        if (discardPile.Count >= 1)
        {
            foreach (var card in discardPile)
            {
                deck.Add(card);
            }
            discardPile.Clear();
            // OrderBy is a stable sort, so cards that draw the same key keep their previous
            // relative order.
            deck = deck.OrderBy(x => RandomManager.instance.gmRandom.Next(0, 100)).ToList();
        }
    }

    /*
     * funcitons used for the fabled echo card, that transmutes another card based off of a certain criteria
     */
    public Card getRandomRitualCardFromDeck()
    {
        // Indexes ritualDeck directly, so the ritual deck must not be empty.
        Card card = ritualDeck[RandomManager.instance.battleRandom.Next(0, ritualDeck.Count)];
        return card;
    }

    /// <summary>
    /// Picks uniformly among deck cards of the given type, or returns null when none match.
    /// </summary>
    public Card getRandomCardFromDeck(Card.CardType type)
    {
        var list = deck.Where(card => card.getCardType() == type).ToList();

        if (list.Count == 0)
        {
            return null;
        }
        return list[RandomManager.instance.gmRandom.Next(0, list.Count)];
    }
    
    public Card getRandomCardFromDeck(Card.CardAttackType type)
    {
        // Only attack cards with the matching attack type are candidates.
        var list = deck.Where(card => card.cardAttackType == type && card.getCardType() == Card.CardType.ATTACK).ToList();

        if (list.Count == 0)
        {
            return null;
        }
        return list[RandomManager.instance.gmRandom.Next(0, list.Count)];
    }
    
    public Card getRandomCardFromDeck(string keyword)
    {
        // A card matches when its keywordsUIManager contains the keyword.
        var list = deck.Where(card => card.keywordsUIManager.Contains(keyword)).ToList();

        if (list.Count == 0)
        {
            return null;
        }
        return list[RandomManager.instance.gmRandom.Next(0, list.Count)];
    }

    /// <summary>
    /// Returns the Card components of prefabs, not live instances. The source is the unlocked list
    /// when unlockedOnly is true, otherwise every prefab.
    /// </summary>
    public List<Card> getFactionCards(Card.CardFaction faction, bool unlockedOnly = false)
    {
        var list = new List<GameObject>();
        if (unlockedOnly)
        {
            list = availableCardPrefabs.Where(c => c.GetComponent<Card>().GetCardFaction() == faction).ToList();
        }
        else
        {
            list = cardPrefabs.Where(c => c.GetComponent<Card>().GetCardFaction() == faction).ToList();
        }
        
        List<Card> cardList = new List<Card>();
        foreach (var card in list)
        {
            cardList.Add(card.GetComponent<Card>());
        }

        return cardList;
    }
    
    /// <summary>
    /// Rolls a rarity from act-dependent weights, then picks uniformly among unlocked prefabs of
    /// that rarity in the given factions, skipping excluded internal IDs.
    /// </summary>
    public GameObject getRandomCard(List<Card.CardFaction> factions, List<string> excludeCards = null)
    {
        List<int> enumInt = new List<int>();
        foreach(var faction in factions)
            enumInt.Add((int)faction);

        float base_epChance = 0f;
        // Chance Function for EP & EN
        // increase by 2% after encount
        // Decrease by 2% after act
        int act = ReferenceManager.instance.playerManager.actNum;
        // Acts 1 and 2 add nothing, act 3 adds 5 and act 4 adds 10; any other act also adds
        // nothing.
        int commonPenalty = 0;
        
        switch(act) {
            case 2:
                commonPenalty = 0;
                break;
            case 3:
                commonPenalty = 5;
                break;
            case 4:
                commonPenalty = 10;
                break;
        }
        
        // Example: act 3 with 5 commons rolled gives -5 + 10 + 5 = 10, so the uncommon weight is
        // 25 + 10 = 35, inside the 0 to 40 clamp.
        float uncommonBonus = -5 + (commonCardsRolled * 2) + commonPenalty;

        int base_epnCap = 0;
        int max_epnCap = 0;
        
        // The third rarity's weight starts at base_epnCap and is capped at max_epnCap. Acts
        // outside 1 to 4 leave both at 0, which forces its weight to 0.
        switch(act) {
            case 1:
                max_epnCap = 4;
                base_epnCap = 2;
                break;
            case 2:
                max_epnCap = 15;
                base_epnCap = 7;
                break;
            case 3:
                max_epnCap = 20;
                base_epnCap = 9;
                break;
            case 4:
                max_epnCap = 30;
                base_epnCap = 15;
                break;
        }

        float epnUnclamped = -5 + (rareCardsRolled * 1.5f) + commonPenalty;
        // Example: act 1 with nothing rolled gives 2 + (-5) = -3, clamped to 0. Act 3 with 4 rares
        // rolled gives 9 + (-5 + 6 + 5) = 15, below the cap of 20.
        base_epChance = Mathf.Clamp(base_epnCap + epnUnclamped, 0, max_epnCap);
        float[] chance = new float[3] {65, Mathf.Clamp(25 + uncommonBonus, 0, 40), base_epChance};

        // normalize probability from 0 to 1, basically dividing the value by the sum
        float chanceSum = chance[0] + chance[1] + chance[2];
        // Example: weights 65, 20 and 0 sum to 85 and become about 0.765, 0.235 and 0, the form
        // PickOne expects.
        chance[0] = chance[0] / chanceSum;
        chance[1] = chance[1] / chanceSum;
        chance[2] = chance[2] / chanceSum;
        
        // The index from PickOne is cast straight to the rarity enum, so index 0, 1 or 2 maps to
        // the enum value with that number.
        Card.CardRarity rarity = (Card.CardRarity)PickOne(chance);
        
        // Unlike the rarity overload, this filter does not check notRewardable.
        var avail = availableCardPrefabs.Where(c => c.GetComponent<Card>().getCardRarity() == rarity &&
                                                enumInt.Contains((int)c.GetComponent<Card>().GetCardFaction()) && (excludeCards == null || 
                                                        !excludeCards.Contains(c.GetComponent<Card>().getInternalID()))).ToList();

        // In the rare case of the player not having any cards come up, just choose a random card regardless of rarity.
        if (avail.Count == 0)
        {
            // Drops both the rarity and the exclusions. At least one unlocked card must exist in
            // the given factions, since an empty list cannot be indexed.
            avail = availableCardPrefabs.Where(c =>
                enumInt.Contains((int)c.GetComponent<Card>().GetCardFaction())).ToList();
        }
        return avail[RandomManager.instance.cardsRandom.Next(0, avail.Count)];
    }

    /// <summary>
    /// Tries the requested rarity first. EPIC falls back to RARE, then any rarity in the factions,
    /// then any rewardable unlocked card. Exclusions apply only to the first attempt.
    /// </summary>
    public GameObject getRandomCard(List<Card.CardFaction> factions, Card.CardRarity rarity, List<string> excludeCards = null)
    {
        List<int> enumInt = new List<int>();
        foreach(var faction in factions)
            enumInt.Add((int)faction);

        var avail = availableCardPrefabs.Where(c => c.GetComponent<Card>().getCardRarity() == rarity && 
                                                !c.GetComponent<Card>().notRewardable && 
                                                enumInt.Contains((int)c.GetComponent<Card>().GetCardFaction()) && (excludeCards == null || 
                                                        !excludeCards.Contains(c.GetComponent<Card>().getInternalID()))).ToList();

        if (avail.Count == 0 && rarity == Card.CardRarity.EPIC)
        {
            avail = availableCardPrefabs.Where(c => c.GetComponent<Card>().getCardRarity() == Card.CardRarity.RARE && 
                                                    !c.GetComponent<Card>().notRewardable && 
                                                    enumInt.Contains((int)c.GetComponent<Card>().GetCardFaction())).ToList();
        }
            
        if (avail.Count == 0)
        {
            avail = availableCardPrefabs.Where(c => !c.GetComponent<Card>().notRewardable && 
                                                    enumInt.Contains((int)c.GetComponent<Card>().GetCardFaction())).ToList();
        }

        // in the case where the player has a faction that has no available cards remaining
        if (avail.Count == 0)
        {
            avail = availableCardPrefabs.Where(c => !c.GetComponent<Card>().notRewardable).ToList();
        }
        
        return avail[RandomManager.instance.cardsRandom.Next(0, avail.Count)];
    }

    /// <summary>
    /// Without preventRepeats it picks uniformly and leaves lastRitualCard untouched. With it, the
    /// last picked ID is filtered out and the new pick is recorded.
    /// </summary>
    public GameObject getRandomRitualCard(bool preventRepeats = false)
    {
        if (!preventRepeats)
        {
            return availableRitualCardPrefabs[RandomManager.instance.ritualRandom.Next(0, availableRitualCardPrefabs.Count)];
        }

        var avail = availableRitualCardPrefabs.Where(item => item.GetComponent<RitualCard>().getInternalID() != lastRitualCard).ToList();
        var ritualCard = avail[RandomManager.instance.ritualRandom.Next(0, avail.Count)];
        lastRitualCard = ritualCard.GetComponent<RitualCard>().getInternalID();

        return ritualCard;
    }
    
    /// <summary>
    /// Filters one internal ID out and picks uniformly from the rest, without reading or updating
    /// lastRitualCard.
    /// </summary>
    public GameObject getRandomRitualCardExcludingName(string name)
    {

        var avail = availableRitualCardPrefabs.Where(x => x.GetComponent<RitualCard>().getInternalID() != name).ToList();
        return avail[RandomManager.instance.ritualRandom.Next(0, avail.Count)];
    }

    public Card getRandomCurseCard()
    {
        // Draws by weight from the unlocked curse list built when save data was applied.
        return availableCurseCards.PickValue();
    }
    
    public Card getRandomStatusCard()
    {
        // Draws by weight from the unlocked status list built when save data was applied.
        return availableStatusCards.PickValue();
    }

    /*
     * for deterministic expectation for picking one of					
       the three, we can use the function below					
     */
    public static int PickOne(float[] prob)
    {
        // Subtracts each probability from a uniform draw until it drops to zero or below, then
        // steps back one. Example: for 0.765, 0.235, 0 with v = 0.8, v goes to 0.035 and then
        // below zero, so i reaches 2 and index 1 is returned. The probabilities must sum to about
        // 1.
        int i = 0;
        double v = RandomManager.instance.cardsRandom.NextDouble();
        // -- parse the array: 'v' is a kind of draw that will tip the scale in favor of the first, second, or third outcome depending on prob
        while (v > 0)
        {
            v -= prob[i];
            i++;
        }

        i--;
        return i;
    }

    // Update is called once per frame
    void Update()
    {

    }
    
    public void removeCardFromInitialDeck(Card card)
    {
        // Listeners hear about the removal before initialDeck changes.
        CardRemoved?.Invoke(card, EventArgs.Empty);
        
        foreach(var item in initialDeck)
        {
            // Matches by internal ID and upgrade state rather than by instance, so any equal copy
            // is removed. Returning right after Remove avoids continuing the enumeration of a
            // changed list.
            if(item.getInternalID() == card.getInternalID() && item.upgraded == card.upgraded)
            {
                initialDeck.Remove(item);
                return;
            }
        }
    }
    
    public void removeCardDeckStore(Card card)
    {
        foreach(var item in deck)
        {
            // Removes the first deck card with the same internal ID and upgrade state, then
            // returns before the loop resumes.
            if(item.getInternalID() == card.getInternalID() && item.upgraded == card.upgraded)
            {
                deck.Remove(item);
                return;
            }
        }
    }




    /*
     *  Persistence Functions
     */

    
    public void returnCardFromDevourer(Card card)
    {
        // Runs the reveal-and-return animation as a coroutine. The card joins the deck only when
        // that coroutine finishes.
        StartCoroutine(returnCardFromDevourerAnimate(card));
    }

    public Card getCardByCardID(List<Card> l, int id)
    {
        // Returns the first card with the given cardID, or null when none match.
        var c = l.Where(card => card.cardID == id).ToList();

        if (c.Count == 0)
        {
            return null;
        }

        int counter = c.Count;

        return c[0];
    }
    

    /// <summary>
    /// Waits 0.5s, then shelves the card above other sprites and blocks card interaction. It
    /// reveals the card for 0.25s and holds it for 1.25s. Next it sends a discard-effect object
    /// toward the deck icon and parks the card at the hidden location. Finally it appends the card
    /// to the deck and re-enables interaction.
    /// </summary>
    public IEnumerator returnCardFromDevourerAnimate(Card card)
    {
        yield return new WaitForSeconds(0.5f);
        
        // Sorting order 20 lifts the shelved card above the other cards while it is shown.
        card.GetComponent<SortingGroup>().sortingOrder = 20;
        gm.disableCardInteractability();
        gm.cardDisplayController.resetShelf();
        gm.cardDisplayController.shelveCards(new List<Card>{card});
        card.transform.position = card.GetComponent<CardShelved>().followObj.transform.position;
        
        card.gameObject.transform.Find("HideCard").gameObject.SetActive(true);
        card.GetComponent<PreviewCard>().revealCard.SetActive(true);
        card.GetComponent<PreviewCard>().revealCard.GetComponent<Animator>().enabled = true;
        
        yield return new WaitForSeconds(0.25f);
        
        card.gameObject.transform.Find("HideCard").gameObject.SetActive(false);

        yield return new WaitForSeconds(1.25f);

        card.GetComponent<CardShelved>().unShelfIt();
        card.transform.SetParent(gm.cardsParent.transform);
        
        // The spawned effect object gets the deck icon as its target, while the real card moves
        // straight to the hidden location.
        Instantiate(card.GetComponent<CardDiscardedAnimation>().cardDiscardedPrefab, card.transform.position, Quaternion.Euler(0, 0, 90)).GetComponent<CardDiscardedAnimation>().targetGO = deckIconAnchor;
        Vector3 hiddenPos = gm.cardsParent.transform.InverseTransformPoint(gm.CardsHiddenLocation.position);
        card.transform.localPosition = gm.CardsHiddenLocation.position;
        card.transform.position = gm.CardsHiddenLocation.position;
        deck.Add(card);
        card.GetComponent<Card>().enableInteractability();
        gm.enableCardInteractability();
    }

    public void addCardToInitalDeck(Card card)
    {
        initialDeck.Add(card);
    }

    public List<string> getCardNamesFromDeck()
    {
        List<string> cardNames = new List<string>();
        // Reads initialDeck, not deck, so it returns the same list as getCardNamesFromInitialDeck.
        foreach (Card card in new List<Card>(initialDeck))
        {
            cardNames.Add(card.getInternalID());
        }
        return cardNames;
    }

    public List<string> getCardNamesFromInitialDeck()
    {
        List<string> cardNames = new List<string>();
        foreach (Card card in new List<Card>(initialDeck))
        {
            cardNames.Add(card.getInternalID());
        }
        return cardNames;
    }
    
    public List<string> getRitualCardNamesFromInitialDeck()
    {
        List<string> cardNames = new List<string>();
        // Reads the battle ritual deck, despite the method name.
        foreach (Card card in new List<Card>(ritualDeck))
        {
            cardNames.Add(card.getInternalID());
        }
        return cardNames;
    }

    public List<Tuple<Card,int>> getUnupgradedCardNamesFromDeck()
    {
        List<Tuple<Card, int>> cardNames = new List<Tuple<Card,int>>();
        int i = 0;
        foreach (Card card in initialDeck)
        {
            // k is the card's index in initialDeck, the save ID that upgradeCardBySaveID expects.
            // Example: for [A upgraded, B, C] with B and C upgradeable, the result is (B,1) and
            // (C,2).
            int k = i++;
            if (!card.upgraded && card.upgradeable)
            {
                cardNames.Add(new Tuple<Card, int>(card, k));
            }
        }
        return cardNames;
    }

    public List<string> getCardNamesFromDiscard()
    {
        List<string> cardNames = new List<string>();
        foreach (Card card in discardPile)
        {
            cardNames.Add(card.getInternalID());
        }
        return cardNames;
    }
    
    public void upgradeCardBySaveID(int saveID)
    {
        // Changes only the initialDeck entry, not the matching card in the deck.
        initialDeck[saveID].upgraded = true;
    }
    
    public void upgradeCardByName(string name)
    {
        // Upgrades the first non-upgraded match in initialDeck, then separately the first
        // non-upgraded match in deck. The two are matched only by name, not by cardID.
        foreach (Card card in initialDeck)
        {
            if(!card.upgraded && card.getInternalID() == name)
            {
                card.upgraded = true;
                break;
            }
        }
        foreach (Card deckCard in deck)
        {
            if(!deckCard.upgraded && deckCard.getInternalID() == name)
            {
                deckCard.upgraded = true;
                break;
            }
        }
    }

    public List<Card> getCardsFromDeckByName(string name)
    {
        // Collects every deck card with the given internal ID, duplicates included; the list is
        // empty when there are none.
        var cards = new List<Card>();
        
        foreach (Card deckCard in deck)
        {
            if(deckCard.getInternalID() == name)
            {
                cards.Add(deckCard);
            }
        }

        return cards;
    }

    public List<Card> getRandomCardsFromHand(int num = 1)
    {
        List<Card> cards = new List<Card>();

        List<Card> tempList = new List<Card>(cardsInHand);

        // Picks without replacement from a copy of the hand. The result is shorter than num when
        // the hand is smaller, and empty when num is 0 or less.
        for (int i = 0; i < num && tempList.Count > 0; i++)
        {
            var randomCard = tempList[RandomManager.instance.gmRandom.Next(0, tempList.Count())];
            cards.Add(randomCard);
            tempList.Remove(randomCard);
        }
        return cards;
    }

    public List<Card> getRandomCardsFromHandNonMalfunction(int num = 1)
    {
        List<Card> cards = new List<Card>();
        // Malfunction cards are filtered out before the draw. Otherwise the picking works as in
        // getRandomCardsFromHand.
        List<Card> tempList = new List<Card>(cardsInHand.Where(c => !c.isMalfunction));
        if (tempList.Count == 0)
        {
            return cards;
        }
        for (int i = 0; i < num && tempList.Count > 0; i++)
        {
            var randomCard = tempList[RandomManager.instance.gmRandom.Next(0, tempList.Count())];
            cards.Add(randomCard);
            tempList.Remove(randomCard);
        }
        return cards;
    }
    public GameObject GetCardPrefabFromName(string name)
    {
        // Searches regular prefabs first, then ritual prefabs, and returns null if neither has the
        // name.
        GameObject card = ObjectGeneration.findInList<Card>(cardPrefabs, name);
        if (card == null)
        {
            card = ObjectGeneration.findInList<Card>(ritualCardPrefabs, name);
        }
        return card;
    }
    
    public GameObject createCardFromName(string name)
    {
        GameObject card = null;
        // The name must exist in one of the two prefab lists, because the prefab is instantiated
        // without a null check.
        GameObject cardPrefab =  ObjectGeneration.findInList<Card>(cardPrefabs, name);
        if (cardPrefab == null)
        {
            cardPrefab =  ObjectGeneration.findInList<Card>(ritualCardPrefabs, name);
        }
        
        card = Instantiate(cardPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        // Outside battle the new instance is switched into preview mode for display lists.
        if (!battleMode)
        {
            PreviewCard previewCard = card.GetComponent<PreviewCard>();
            previewCard.enabled = true;
            previewCard.enablePreviewMode();
        }
        return card;
    }

    public GameObject CreateRandomStatusCard()
    {
        GameObject card = null;
        // The picked status card is resolved to a prefab in availableCardPrefabs by internal ID,
        // so that prefab must also be unlocked.
        Card statusCard = availableStatusCards.PickValue();
        card = Instantiate(ObjectGeneration.findInList<Card>(availableCardPrefabs, statusCard.getInternalID()), 
            new Vector3(0, 0, 0), Quaternion.identity);
        
        if (!battleMode)
        {
            PreviewCard previewCard = card.GetComponent<PreviewCard>();
            previewCard.enabled = true;
            previewCard.enablePreviewMode();
        }
        return card;
    }
    
    public GameObject CreateRandomCurseCard()
    {
        GameObject card = null;
        // The curse card is resolved to a prefab in the same way, so the curse prefab must be in
        // availableCardPrefabs.
        Card statusCard = availableCurseCards.PickValue();
        card = Instantiate(ObjectGeneration.findInList<Card>(availableCardPrefabs, statusCard.getInternalID()), 
            new Vector3(0, 0, 0), Quaternion.identity);
        
        if (!battleMode) // if previewing, initalize card preview
        {
            PreviewCard previewCard = card.GetComponent<PreviewCard>();
            previewCard.enabled = true;
            previewCard.enablePreviewMode();
        }
        return card;
    }
    
    public GameObject createRitualCardFromName(string name)
    {
        GameObject card = null;
        // Looks only in ritualCardPrefabs, matching on RitualCard.
        card = Instantiate(ObjectGeneration.findInList<RitualCard>(ritualCardPrefabs, name), new Vector3(0, 0, 0), Quaternion.identity);
        if (!battleMode)
        {
            PreviewCard previewCard = card.GetComponent<PreviewCard>();
            previewCard.enabled = true;
            previewCard.enablePreviewMode();
        }
        return card;
    }
    
    /// <summary>
    /// Clears both lists and adds one shared instance per entry to both deck and initialDeck. It
    /// does not set cardID or deckFactions.
    /// </summary>
    public void intializeDefaultDeck(List<CardData> cards = null)
    {
        deck.Clear();
        initialDeck.Clear();

        if (cards == null)
        {
            cards = defaultDeck;
        }
        
        foreach (CardData item in cards)
        {
            GameObject card = createCardFromName(item.name);
            card.GetComponent<Card>().upgraded = item.upgraded;
            card.GetComponent<Card>().customValue = item.value;
            deck.Add(card.GetComponent<Card>());
            initialDeck.Add(card.GetComponent<Card>());
        }
    }

    private void SaveSystemOnsaveDataApplied()
    {
        // Unsubscribes first, so each subscription made by LoadData triggers this rebuild once.
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        
        // Unlock stuff
        availableCardPrefabs = new List<GameObject>();
        
        rewardableCardsListDebug = new List<GameObject>();
        foreach (GameObject prefab in cardPrefabs)
        {
            // Regular cards are unlock-checked with their faction's enum name. Ritual, status and
            // curse cards are checked with null arguments.
            var args = new UnlockArgs(prefab.GetComponent<Card>().GetCardFaction().ToString()); 
            if (prefab.GetComponent<Unlock>().IsUnlocked(args))
            {
                availableCardPrefabs.Add(prefab);
                if (!prefab.GetComponent<Card>().notRewardable)
                {
                    rewardableCardsListDebug.Add(prefab);
                }
            }
        }

        availableRitualCardPrefabs = new List<GameObject>();
        foreach (GameObject prefab in ritualCardPrefabs) // ritual cards
        {
            if (prefab.GetComponent<Unlock>().IsUnlocked(null))
            {
                availableRitualCardPrefabs.Add(prefab);
            }
        }
            
        availableStatusCards = new ProbabilityList<Card>();
        for (int i = 0; i < statusCards.ItemCount; i++)
        {
            if (statusCards.GetProbabilityItem(i).Value.GetComponent<Unlock>().IsUnlocked(null))
            {
                // The probability item itself is copied, so each unlocked entry keeps its weight.
                availableStatusCards.AddItem(statusCards.GetProbabilityItem(i));
            }
        }
        
        availableCurseCards = new ProbabilityList<Card>();
        for (int i = 0; i < curseCards.ItemCount; i++)
        {
            if (curseCards.GetProbabilityItem(i).Value.GetComponent<Unlock>().IsUnlocked(null))
            {
                availableCurseCards.AddItem(curseCards.GetProbabilityItem(i));
            }
        }
        
        DataLoaded?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Gets the ritual cards that are unlocked at a certain account level
    /// </summary>
    /// <param name="level">account level to access</param>
    /// <returns>all ritual cards that are unlocked</returns>
    public List<GameObject> GetUnlockedRitualCardsForLevel(int level)
    {
        return UnlockHelper.GetUnlockedForAccountLevel(level, ritualCardPrefabs, availableRitualCardPrefabs);
    }
    
    /// <summary>
    /// Gets all the counter horror cards unlocked at a certain account level
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public List<GameObject> GetUnlockedCounterHorrorCardsForLevel(int level)
    {
        return UnlockHelper.GetUnlockedForAccountLevel(level, cardPrefabs, availableCardPrefabs);
    }

    /// <summary>
    /// Gets all the cards unlocked at a certain faction level (between 1 to 3).
    /// </summary>
    /// <param name="factionLevel"></param>
    /// <param name="faction"></param>
    /// <returns></returns>
    public List<GameObject> GetUnlockedCardsForFactionLevel(int factionLevel, Card.CardFaction faction)
    {
        return UnlockHelper.GetUnlockedForFactionLevel(factionLevel, faction, cardPrefabs, availableCardPrefabs);
    }
    
    // persistence - they load after player manager by alphabetical order off the name on the script
    public void LoadData(GameData data)
    {
        
        logger = Singleton<CLogManager>.Instance.GetLogger(this);
        logger.Info("Loading cards");

        // Subscribes before the loadDataOnStart check, so the unlock lists are rebuilt even when
        // saved cards are skipped.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;

        // Actual loading
        List<CardData> cards = data.cardData;
        
        if (!loadDataOnStart)
        {
            logger.Info("Cards not loading from saved file.");
            return;
        }
        
        logger.Info("Loading from saved cards");
        
        // player deck
        deck.Clear();
        initialDeck.Clear();
        // Example: the third saved card gets cardID 2 on both its deck instance and its
        // initialDeck clone.
        int cardID = 0; // assign id to increase chranological loading order
        
        deckFactions = new HashSet<Card.CardFaction>();
        
        foreach (CardData item in cards)
        {
            GameObject card = createCardFromName(item.name);

            card.GetComponent<Card>().upgraded = item.upgraded;
            card.GetComponent<Card>().cardID = cardID; 
            card.GetComponent<Card>().customValue = item.value;
            deck.Add(card.GetComponent<Card>());
            
            // initialDeck holds a clone rather than the deck instance. The shared cardID is what
            // links the two later in FindCardFromAnyWhere.
            GameObject card2 = Instantiate(card, new Vector3(0, 0, 0), Quaternion.identity);
            card2.GetComponent<Card>().cardID = cardID; 
            card2.GetComponent<Card>().upgraded = item.upgraded;
            initialDeck.Add(card2.GetComponent<Card>());
            if (!deckFactions.Contains(card2.GetComponent<Card>().GetCardFaction()))
            {
                deckFactions.Add(card2.GetComponent<Card>().GetCardFaction());
            }
            // Stripped on every pass, so JINXED and RITUAL are never left in deckFactions after
            // the loop.
            deckFactions.Remove((Card.CardFaction.JINXED));
            deckFactions.Remove((Card.CardFaction.RITUAL));
            
            cardID++;
        }

        // ritual cards and pile
        foreach (CardData item in data.ritualCardData)
        {
            GameObject card = createRitualCardFromName(item.name);
            ritualDeck.Add(card.GetComponent<RitualCard>());
        }
        
        foreach (CardData item in data.ritualDiscardPileData)
        {
            GameObject card = createRitualCardFromName(item.name);
            ritualDiscardPile.Add(card.GetComponent<RitualCard>());
        }

        commonCardsRolled = data.commonCardsRolled;
        rareCardsRolled = data.rareCardsRolled;

        // RNG calls before this are from loading cards in inital deck, thus these should be uniform since the start of the RNGStream for this purpose.
        // We can use this to guarantee randomized draws per run, and within the same seed the player will draw a random order of cards.
        deck = deck.OrderBy(x => RandomManager.instance.gmRandom.Next(0, 100)).ToList();
        // Restored so getRandomRitualCard with preventRepeats keeps avoiding the last ritual pick
        // across loads.
        lastRitualCard = data.lastRitual;
    }

    public int LoadPriority()
    {
        return 0;
    }

    /// <summary>
    /// Searches deck, discard, depleted pile and hand in that order by cardID. Ritual piles are not
    /// searched, and null is returned when no pile has the card.
    /// </summary>
    public Card FindCardFromAnyWhere(Card card)
    {
        Card returnCard = deck.Find(x => x.cardID == card.cardID);

        if (returnCard == null)
        {
            returnCard = discardPile.Find(x => x.cardID == card.cardID);
        }
        
        if (returnCard == null)
        {
            returnCard = depletedPile.Find(x => x.cardID == card.cardID);
        }

        if (returnCard == null)
        {
            returnCard = cardsInHand.Find(x => x.cardID == card.cardID);   
        }

        return returnCard;
    }
    
    public void SaveData(GameData data)
    {
        List<CardData> cards = data.cardData;
        // The saved list is cleared and refilled in initialDeck order, so a card's position
        // becomes its cardID on the next load.
        cards.Clear();
        
        foreach (Card card in initialDeck)
        {
            CardData newCardData = new CardData();
            newCardData.name = card.getInternalID();
            newCardData.upgraded = card.upgraded;

           
            if (card.ShouldSaveCustomValue())
            {
                // The custom value is read from the live play-pile copy with the same cardID. It
                // is left at its default when no live copy is found.
                Card realCard = FindCardFromAnyWhere(card);
                if (realCard != null)
                {
                    newCardData.value = realCard.customValue;
                }
            }
            
            cards.Add(newCardData);
        }
        
        // ritual stuff
        data.ritualCardData.Clear();
        // Ritual cards and ritual discards are saved by internal ID only.
        foreach (RitualCard card in ritualDeck)
        {
            CardData newCardData = new CardData();
            newCardData.name = card.getInternalID();
            data.ritualCardData.Add(newCardData);
        }
        
        data.ritualDiscardPileData.Clear();
        foreach (RitualCard card in ritualDiscardPile)
        {
            CardData newCardData = new CardData();
            newCardData.name = card.getInternalID();
            data.ritualDiscardPileData.Add(newCardData);
        }

        // The roll counters and the last ritual ID are persisted so reward weighting and repeat
        // avoidance carry over after a load.
        data.commonCardsRolled = commonCardsRolled;
        data.rareCardsRolled = rareCardsRolled;
        
        data.lastRitual = lastRitualCard;
    }



}
