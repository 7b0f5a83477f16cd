/*
 * Runs a card reward screen that slides into place when enabled, spawns the offered card prefabs
 * at fixed slots and waits for the player to pick one. An optional dice slot lets the player
 * reroll the whole offer once, by slotting a die that is checked against a required value with a
 * random success chance. Picking a card raises CardRewardSelected with the full list and the
 * chosen index, then the panel retracts and deactivates. createNewCards must fill cards before
 * either selection or reroll, since both read that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardScreen : MonoBehaviour
{
    public Animator anim;
    public bool cardSelectedAlready;
    public List<Card> cards;
    public GameManager gm;
    public Button rerollButton;
    public GameObject rerollPanel;
    public bool ritualCardMode;
    public bool reMode;

    public List<Transform> cardPositions;
    public int requiredDiceVal = 4;
    public GameObject diceSlot;
    public GameObject rerollFailedPanel;
    public GameObject dicePanel;

    public GameObject dimSquare;

    public EventHandler<CardRewardEventArgs> CardRewardSelected;
    public event EventHandler onPanelUp;

    private void Start()
    {
        var gameManager = ReferenceManager.instance.gameManager;
        // Boss points need a 6; elsewhere Next(1, 4) yields 1 to 3 (upper bound exclusive), so the
        // requirement is 3, 4 or 5.
        if (gameManager != null && gameManager.sectorData.mapPointType == WarmholeManager.MapPointType.Boss)
            setChoiceDice(6);
        else
            setChoiceDice(2 + RandomManager.instance.rewardsRandom.Next(1, 4));

        // Without a dice slot, setChoiceDice returned early, so requiredDiceVal keeps its field
        // value and no dice events are hooked.
        if (diceSlot == null) return;

        diceSlot.GetComponent<DiceSlot>().OnDiceSlotted += onDiceSlotted;
        diceSlot.GetComponent<DiceSlot>().OnDiceUnSlotted += onDiceUnSlotted;
    }

    public void OnEnable()
    {
        var seq = DOTween.Sequence();
        SoundEffectManager.instance.uiPanelExtend();
        seq.Append(transform.DOLocalMove(new Vector3(0, 0f, 0), 0.5f).SetEase(Ease.OutQuad));
        // The two tweens take 0.75s in total and settle at local y 0.366, or at 0 when reMode is
        // set.
        seq.Append(transform.DOLocalMove(new Vector3(0, reMode ? 0 : .366f, 0), 0.25f).SetEase(Ease.InQuad));
        if (diceSlot != null && diceSlot.activeSelf) StartCoroutine(ShowReRollPanelRoutine());

        //show dim square
        if (dimSquare != null) dimSquare.SetActive(true);
    }

    /// <summary>
    /// A value of 0 hides the slot and turns off rerolling; any other value is copied to the
    /// DiceSlot and shown as, for example, "4+" for 4.
    /// </summary>
    public void setChoiceDice(int diceVal)
    {
        if (diceSlot == null) return;
        requiredDiceVal = diceVal;

        if (diceVal == 0)
        {
            diceSlot.SetActive(false);
            return;
        }

        diceSlot.SetActive(true);

        diceSlot.GetComponent<DiceSlot>().requiredDiceVal = requiredDiceVal;
        diceSlot.GetComponent<DiceSlot>().diceText.text = diceVal + "+";
    }

    public void raisePanel()
    {
        StartCoroutine(panelUp());
    }

    /// <summary>
    /// The 0.75s wait matches hidePanel's 0.25s plus 0.5s tweens, so onPanelUp fires and the object
    /// deactivates only after the slide-up ends.
    /// </summary>
    private IEnumerator panelUp()
    {
        hidePanel();
        HideReRollPanel();
        if (dimSquare != null) dimSquare.SetActive(false);
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);
    }

    public void hidePanel()
    {
        // Besides the "up" animator trigger, the panel dips to local y 0 and then rises to y 4.
        anim.SetTrigger("up");
        if (dimSquare != null) dimSquare.SetActive(false);
        var seq = DOTween.Sequence();
        SoundEffectManager.instance.uiPanelRetract();
        seq.Append(transform.DOLocalMove(new Vector3(0, 0f, 0), 0.25f).SetEase(Ease.OutQuad));
        seq.Append(transform.DOLocalMove(new Vector3(0, 4f, 0), 0.5f).SetEase(Ease.InQuad));
    }

    public void HideReRollPanel()
    {
        if (rerollPanel == null) return;
        var seq = DOTween.Sequence();
        SoundEffectManager.instance.uiPanelRetract();
        // Slides to x -4 while keeping the panel's current y and z; ShowReRollPanel brings it back
        // to x -2.617.
        seq.Append(rerollPanel.transform.DOLocalMove(new Vector3(-4f, rerollPanel.transform.localPosition.y,
            rerollPanel.transform.localPosition.z), 0.5f).SetEase(Ease.InQuad));
    }

    private IEnumerator ShowReRollPanelRoutine()
    {
        // Dice go to dicePanel first, and the reroll panel follows 0.4s later.
        ReferenceManager.instance.diceManager.moveDiceToPanel(dicePanel.transform);
        yield return new WaitForSeconds(.4f);
        ShowReRollPanel();
    }

    public void ShowReRollPanel()
    {
        if (rerollPanel == null) return;
        var seq = DOTween.Sequence();
        SoundEffectManager.instance.uiPanelExtend();
        seq.Append(rerollPanel.transform.DOLocalMove(new Vector3(-2.617f, rerollPanel.transform.localPosition.y,
            rerollPanel.transform.localPosition.z), 0.25f).SetEase(Ease.Linear));
        seq.Append(rerollPanel.transform.DOShakePosition(0.4f, 0.02f, 10, 90, false, true));
    }

    //creates new cards for the player to pick from
    public void createNewCards(List<GameObject> cardPrefabs)
    {
        // i indexes both cardPositions and the card id, so cardPositions needs at least as many
        // entries as cardPrefabs or the indexer throws.
        var i = 0;
        cards = new List<Card>();
        foreach (var card in cardPrefabs)
        {
            var c = Instantiate(card,
                new Vector3(cardPositions[i].position.x, cardPositions[i].position.y, cardPositions[i].position.z),
                Quaternion.identity);
            c.transform.parent = transform;

            var cardS = c.GetComponent<Card>();
            // The Card component stays disabled, but its Start is called directly so its setup
            // still runs; Targeting is disabled and WinScreenCard handles clicks instead.
            cardS.enabled = false;
            cardS.Start();
            c.GetComponent<Targeting>().enabled = false;
            var winCard = c.GetComponent<WinScreenCard>();
            if (winCard.cardDepleteAnim) winCard.cardDepleteAnim.PlaySound = false;
            winCard.OnCardSelected += onCardSelected;
            winCard.gm = gm;
            winCard.enabled = true;
            // The id is the card's index in cards and becomes SelectedIndex when the card is
            // picked.
            winCard.id = i;
            winCard.cardScreen = this;
            cards.Add(cardS);
            i++;
        }
    }

    /// <summary>
    /// rand is 0 to 99, so 100 - rand is 1 to 100, and "100 - rand &lt;= base" succeeds for rand
    /// &gt;= 100 - base, a base-in-100 chance. No die gives 25% (50% with lucky cat), a low die 50%
    /// (75%), and a die at or above the requirement always succeeds, or 85% with that mod. Example:
    /// requirement 4, die 3, rand 60 gives 40 &lt;= 50, a success.
    /// </summary>
    public bool evaluateDice()
    {
        // A requirement of 0 succeeds at once, without drawing a random number or playing a sound.
        if (requiredDiceVal == 0) return true;
        var btlMod = ReferenceManager.instance.battleModManager;
        var maxEightFivePercentEnabled = btlMod != null && btlMod.MaxEightyFivePercentEnabled();
        var luckyCatEnabled = btlMod != null && btlMod.LuckyCatEnabled();

        var noDiceSuccessRateBase = luckyCatEnabled ? 50 : 25;
        var lowDiceSuccessRateBase = luckyCatEnabled ? 75 : 50;

        var rand = RandomManager.instance.cardsRandom.Next(0, 100);
        // getSlottedDiceVal reports 0 both when the slot is missing and when it is empty.
        if (getSlottedDiceVal() == 0)
        {
            if (100 - rand <= noDiceSuccessRateBase)
            {
                SoundEffectManager.instance.diceRollSuccess();
                return true;
            }

            SoundEffectManager.instance.diceRollFailure();
            return false;
        }

        if (getSlottedDiceVal() < requiredDiceVal && 100 - rand <= lowDiceSuccessRateBase)
        {
            SoundEffectManager.instance.diceRollSuccess();
            return true;
        }

        if (getSlottedDiceVal() >= requiredDiceVal)
        {
            if (maxEightFivePercentEnabled)
            {
                if (100 - rand <= 85)
                {
                    SoundEffectManager.instance.diceRollSuccess();
                    return true;
                }
                SoundEffectManager.instance.diceRollFailure();
                return false;
            }
            
            SoundEffectManager.instance.diceRollSuccess();
            return true;
        }

        SoundEffectManager.instance.diceRollFailure();
        return false;
    }

    public int getSlottedDiceVal()
    {
        if (diceSlot == null) return 0;
        var d = diceSlot.GetComponent<DiceSlot>();
        if (d.currentDice != null) return d.currentDice.value;

        return 0;
    }

    public void rerollRewards()
    {
        rerollButton.interactable = false; //doesn't matter if fail or sucess, player can't keep reroling
        if (evaluateDice())
        {
            //success

            var cardNames = new List<string>();
            var rarities = new List<Card.CardRarity>();
            // Each current card's name and rarity are gathered for gm's selection call, and its
            // deplete animation plays; ritual mode calls ritualDeplete with no null or enabled
            // check.
            foreach (var c in cards)
            {
                var cScreen = c.GetComponent<WinScreenCard>();
                cardNames.Add(cScreen.previewCard.cardName);
                rarities.Add(c.getCardRarity());
                if (ritualCardMode)
                    cScreen.cardDepleteAnim.ritualDeplete(); //animation
                else if (cScreen.cardDepleteAnim != null && cScreen.enabled) cScreen.cardDepleteAnim.teleportOut(); //animation
            }

            if (ritualCardMode)
                gm.selectNewRitualCard(cardNames);
            else
                gm.selectNewCard(false, cardNames, rarities);
        }
        else
        {
            rerollFailedPanel.SetActive(true);
        }

        // These steps run on success and on failure alike: the die is spent through the dice
        // manager with RerollReward, unslotted and the slot hidden, so only one reroll is
        // possible.
        HideReRollPanel();
        gm.diceManager.removeDice(diceSlot.GetComponent<DiceSlot>().currentDice, DiceManager.RerollReward);
        diceSlot.GetComponent<DiceSlot>().unSlotDice(true);
        diceSlot.SetActive(false);
    }

    public void onDiceSlotted(object sender, EventArgs e)
    {
        rerollButton.interactable = true;
    }

    public void onDiceUnSlotted(object sender, EventArgs e)
    {
        rerollButton.interactable = false;
    }

    public void onCardSelected(object sender, EventArgs e)
    {
        if (cardSelectedAlready) return; //resolves issued from dragging
        cardSelectedAlready = true;

        // The sender must be a WinScreenCard; its id indexes into cards.
        var cardClicked = (WinScreenCard)sender;

        foreach (var c in cards)
            c.gameObject.GetComponent<WinScreenCard>().OnCardSelected -=
                onCardSelected; //unsubscribe so the player can't double click to get two cards.

        // Listeners receive the selection before the panel starts its slide-up.
        CardRewardSelected?.Invoke(this, new CardRewardEventArgs(cards, cardClicked.id));
        StartCoroutine(panelUp());
    }

    private void Update()
    {
    }
}

/// <summary>
/// Carries the full offered list, the chosen index and Source, which is the current scene's name
/// read from NavigationManager when the args are built.
/// </summary>
public class CardRewardEventArgs : EventArgs
{
    public List<Card> Cards;
    public int SelectedIndex;
    public string Source;

    public CardRewardEventArgs(List<Card> cards, int selectedIndex = 0)
    {
        Cards = cards;
        SelectedIndex = selectedIndex;
        Source = NavigationManager.instance.currentScene.ToString();
    }
}
