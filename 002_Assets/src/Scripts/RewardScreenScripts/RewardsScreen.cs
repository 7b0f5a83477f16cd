/*
 * Builds and runs an end-of-encounter reward panel. Each create method instantiates a button
 * prefab, parents it under buttonsPanel at 0.01 scale, hooks a click handler and adds it to
 * rewardBtns. Credit, dice and repair rewards apply at once when clicked. Card, artifact, extra
 * artifact, ritual, ship and boss rewards open a sub-screen through gm, set rewardPanelIsDown
 * while it is open, and wait for that screen's onPanelUp event to learn whether something was
 * picked. After every claim, rewardSelected scans the active buttons and swaps the skip button for
 * the proceed button once none is left unclaimed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardsScreen : MonoBehaviour
{
    public Animator anim;
    public List<TextMeshPro> textList;
    public GameManager gm;
    public ButtonPanel button;

    public GameObject warningText;

    public GameObject buttonProceed;
    public GameObject buttonSkip;

    public ControllerButton controllerButton;

    public RewardScreenButton activeButton;

    public GameObject backgroundSprite;
    public GameObject buttonsPanel;
    public GameObject rewardScreenButtonPrefab;
    public GameObject rewardScreenButtonCenteredPrefab;
    public GameObject creditCounterObj;

    public GameObject diceCounterObj;

    public Sprite creditSprite;
    public Sprite repairSprite;

    public Sprite cardSprite;

    public Sprite rareCardSprite;
    public Sprite epicCardSprite;
    public Sprite artifactSprite;
    public Sprite ritualSprite;
    public Sprite shipSprite;
    public Sprite bossSprite;

    /// <summary>
    /// Every button from the create methods lands here. rewardSelected and proceedButtonHeld scan
    /// it and count only buttons whose GameObject is active and whose empty flag is false.
    /// </summary>
    public List<RewardScreenButton> rewardBtns = new List<RewardScreenButton>();

    public event EventHandler onPanelUp;
    /// <summary>
    /// Set true when a sub-screen reward opens and false in that screen's onPanelUp handler. While
    /// it is true, every sub-screen click handler returns at once, so only one sub-screen is opened
    /// from here at a time.
    /// </summary>
    public bool rewardPanelIsDown;

    /// <summary>
    /// Cached sub-screen components, null until the first click of that reward type. The first
    /// click also calls gm's matching select method; later clicks only reactivate the cached screen
    /// and make no new selection.
    /// </summary>
    private CardScreen _cardScreen;
    private ArtifactScreen _artifactScreen;
    private ArtifactScreen _ExtraArtifactScreen;

    /// <summary>
    /// Rituals reuse the CardScreen component type, read from gm.ritualWinUI.
    /// </summary>
    private CardScreen _ritualScreen;
    private ShiprewardScreen _shiprewardScreen;
    private UpgradeSIloPanel _silorewardScreen;
    private BossBattleModsScreen _bossBattleModsScreen;

   

  
    /// <summary>
    /// The subscription is skipped when button is unassigned; buttonClicked removes it again on its
    /// first call.
    /// </summary>
    private void Start()
    {
        if( button != null)
        {
            button.buttonClicked += buttonClicked;
        }

        // Skip stays hidden until this pop-in coroutine finishes.
        StartCoroutine(animateButtonPanel());
    }

    /// <summary>
    /// The flag becomes true at the first active button that is not empty, meaning a reward is
    /// still unclaimed. In that case only the warning is shown and controllerButton.speed is left
    /// unchanged. If rewardBtns is empty or every button is inactive or empty, the speed is set to
    /// 120.
    /// </summary>
    public void proceedButtonHeld()
    {
        //check that all buttons are empty
        bool allRewardsClaimed = false;

        foreach(RewardScreenButton button in rewardBtns)
        {

            if(button.gameObject.activeSelf && !button.empty)
            {
                allRewardsClaimed = true;
                break;
            }
        }

        if(allRewardsClaimed)
        {
            warningText.SetActive(true);
            return;
        }
        else
        {
            controllerButton.speed = 120f;
        }
        
    }

    /// <summary>
    /// Both the click and the cancel path hide the warning, so it clears however the hold ends.
    /// </summary>
    public void proceedButtonClicked()
    {
        warningText.SetActive(false);
    }
    public void proceedButtonCancelled()
    {
        warningText.SetActive(false);
    }
    

    /// <summary>
    /// Called by every claim path. It returns while any active button is still unclaimed; the call
    /// for the last claim hides skip and shows proceed. Calls after that set the same states again.
    /// </summary>
    public void rewardSelected()
    {
        //check that all buttons are empty

        bool allRewardsClaimed = false;

        foreach(RewardScreenButton button in rewardBtns)
        {

            if(button.gameObject.activeSelf && !button.empty)
            {
                allRewardsClaimed = true;
                break;
            }
        }

        if(allRewardsClaimed)
        {
            return;
        }
        else
        {
            buttonSkip.gameObject.SetActive(false);
            buttonProceed.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The background blinks off, on, off, on at 0.1 s steps, then each child of buttonsPanel is
    /// enabled 0.1 s apart and skip appears 0.2 s later. Example: with three reward buttons, skip
    /// shows after 0.3 + 0.3 + 0.2 = 0.8 s.
    /// </summary>
    IEnumerator animateButtonPanel()
    {
        buttonSkip.SetActive(false);

        //play pop animation
        backgroundSprite.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        backgroundSprite.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        backgroundSprite.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        backgroundSprite.SetActive(true);

        buttonsPanel.SetActive(true);
        
        // childCount is read again on each pass of the loop.
        for(int i = 0; i < buttonsPanel.transform.childCount; i++)
        {
            buttonsPanel.transform.GetChild(i).gameObject.SetActive(true) ;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.2f);

        buttonSkip.SetActive(true);
    }

    public void raisePanel()
    {
    }

    /// <summary>
    /// Removes its own subscription so only the first click reaches it; it has no other effect.
    /// </summary>
    public void buttonClicked(object sender, EventArgs e)
    {
        button.buttonClicked -= buttonClicked;
    }

    /// <summary>
    /// hidePanel's tween lasts 0.25 + 0.5 = 0.75 s, matching the wait. onPanelUp therefore fires
    /// after the slide ends, and its subscribers run before this object is deactivated.
    /// </summary>
    IEnumerator panelUp()
    {
        hidePanel();
        yield return new WaitForSeconds(0.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fires the animator's "up" trigger and slides the panel down to y -0.52 over 0.25 s, then up
    /// to 3.64 over 0.5 s, one after the other. The method returns at once while the tween plays.
    /// </summary>
    public void hidePanel()
    {
		anim.SetTrigger("up");

        Sequence seq = DOTween.Sequence();

        SoundEffectManager.instance.uiPanelRetract();
        seq.Append(transform.DOLocalMove(new Vector3(0f, -0.52f, 0f), 0.25f).SetEase(Ease.InCubic));
        seq.Append(transform.DOLocalMove(new Vector3(0f, 3.64f, 0f), 0.5f).SetEase(Ease.InCirc));
    }

    /// <summary>
    /// The plain prefab has a title, shown as "+" and the amount. For example, 25 gives "+25", and
    /// val stores "25" for the click handler to parse.
    /// </summary>
    public void createCreditReward(int creditVal)
    {
        GameObject go = Instantiate(rewardScreenButtonPrefab, new Vector3(0,0,0), Quaternion.identity);
        RewardScreenButton rsc =  go.GetComponent<RewardScreenButton>();

        rsc.title.text = "+" + creditVal.ToString();
        rsc.image.sprite =  creditSprite;

        // SetParent keeps the world position by default, so the scale is set afterwards in local
        // terms.
        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        rsc.val = creditVal.ToString();
        rsc.OnClick += creditGainButtonClicked;
        rewardBtns.Add(rsc);
    }

    /// <summary>
    /// val is parsed back to an int, and the credits animate from the button image toward the
    /// credit counter.
    /// </summary>
    private void creditGainButtonClicked(object sender, EventArgs e)
    {
        //sender should be the RewardScreenButton script
        RewardScreenButton RSButton = (RewardScreenButton) sender;

        SoundEffectManager.instance.creditsEarned();
        rewardButtonClickSfx();

        
        gm.playerManager.addCredit_animated(System.Int32.Parse(RSButton.val), RSButton.image.transform.position, creditCounterObj.transform.position);

        RSButton.animateClick();

        // Runs after the button's click animation so the scan can see this claim.
        rewardSelected();
    }

    /// <summary>
    /// The sprite comes from the caller, and SetNativeSize resizes the image to that sprite. No
    /// title text is set for dice.
    /// </summary>
    public void createDiceReward(int diceVal, Sprite diceSprite)
    {
        GameObject go = Instantiate(rewardScreenButtonCenteredPrefab, new Vector3(0,0,0), Quaternion.identity);
        RewardScreenButton rsc =  go.GetComponent<RewardScreenButton>();

        rsc.image.sprite =  diceSprite;
        rsc.image.SetNativeSize();

        go.transform.SetParent(buttonsPanel.transform);
 		go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        rsc.val = diceVal.ToString();
        rsc.OnClick += diceGainButtonClicked;
        rewardBtns.Add(rsc);
    }

    /// <summary>
    /// val is parsed and dice animate from the button image to the dice counter, in the same order
    /// as the credit handler.
    /// </summary>
    private void diceGainButtonClicked(object sender, EventArgs e)
    {
        //sender should be the RewardScreenButton script
        
        RewardScreenButton RSButton = (RewardScreenButton) sender;
        rewardButtonClickSfx();
        SoundEffectManager.instance.diceRoll();
        gm.playerManager.addDiceAnimated(int.Parse(RSButton.val), RSButton.image.transform.position, diceCounterObj.transform.position);

        RSButton.animateClick();
        rewardSelected();
    }

    /// <summary>
    /// Same layout as the credit reward but with the repair sprite resized to native size; val
    /// holds the repair amount.
    /// </summary>
    public void createRepairReward(int repairVal)
    {
        GameObject go = Instantiate(rewardScreenButtonPrefab, new Vector3(0,0,0), Quaternion.identity);
        RewardScreenButton rsc =  go.GetComponent<RewardScreenButton>();

        rsc.image.sprite =  repairSprite;
        rsc.image.SetNativeSize();
        rsc.title.text = "+" + repairVal.ToString();

        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        rsc.val = repairVal.ToString();
        rsc.OnClick += repairGainButtonClicked;
        rewardBtns.Add(rsc);  

    }

    /// <summary>
    /// The parsed amount repairs each player ship unit from the cell grid and is then passed again
    /// to shipManager.repairAllShips. Each unit is cast to BaseShip, and the cast throws if a unit
    /// is of another type.
    /// </summary>
    private void repairGainButtonClicked(object sender, EventArgs e)
    {
        RewardScreenButton RSButton = (RewardScreenButton) sender;

        int repairAmt = int.Parse(RSButton.val);

        List<TbsFramework.Units.Unit> m_Units = gm.cellGridManager.GetPlayerShipUnits();
        foreach(TbsFramework.Units.Unit _u in m_Units)
        {
            BaseShip _s = (BaseShip) _u;
            _s.repairShip(repairAmt);
        }

        rewardButtonClickSfx();

        //repair OTHER ships
        ReferenceManager.instance.shipManager.repairAllShips(repairAmt);
        RSButton.animateClick();
      
        rewardSelected();
    }

    /// <summary>
    /// The card sprite is rare or normal depending on gm.getIsRareCardReward. On a Boss map point
    /// the epic sprite replaces either one.
    /// </summary>
    public void createCardReward()
    {

        GameObject go = Instantiate(rewardScreenButtonCenteredPrefab, new Vector3(0,0,0), Quaternion.identity);
        RewardScreenButton rsc =  go.GetComponent<RewardScreenButton>();

        rsc.image.sprite = gm.getIsRareCardReward() ? rareCardSprite : cardSprite;

        if(gm.sectorData.mapPointType == WarmholeManager.MapPointType.Boss)
        {
            rsc.image.sprite = epicCardSprite;
        }
        
        rsc.image.SetNativeSize();

        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        rsc.OnClick += newCardButtonClicked;
        
        rewardBtns.Add(rsc);

    }
    /// <summary>
    /// activeButton records which button opened the screen so OnCardPanelUp can mark it. On first
    /// use, boss sectors call selectNewBossCard(false) and other sectors call selectNewCard. The
    /// handler is added on every open and removed in OnCardPanelUp, so one subscription is live per
    /// open.
    /// </summary>
    private void newCardButtonClicked(object sender, EventArgs e)
    {
        if(rewardPanelIsDown)
            return;

        rewardPanelIsDown = true;

        RewardScreenButton RSButton = (RewardScreenButton) sender;

        activeButton = RSButton;

        RSButton.image.gameObject.SetActive(true);
        rewardButtonClickSfx();

        if(_cardScreen == null)
        {
            _cardScreen = gm.cardSelectUI.GetComponent<CardScreen>();
            if(gm.sectorData.mapPointType == WarmholeManager.MapPointType.Boss)
            {
                gm.selectNewBossCard(false);
            }
            else
            {
                gm.selectNewCard();
            }
            
            _cardScreen.onPanelUp += OnCardPanelUp;
        }
        else
        {
            _cardScreen.gameObject.SetActive(true);
            _cardScreen.onPanelUp += OnCardPanelUp;
        }

        
    }

    /// <summary>
    /// The screen is looked up again from gm.cardSelectUI instead of the cached field. If a card
    /// was chosen, the button animates and the claim is counted. Otherwise clickedFlag is reset so
    /// the button can reopen the screen.
    /// </summary>
    private void OnCardPanelUp(object sender, EventArgs e)
    {
        rewardPanelIsDown = false;

        gm.cardSelectUI.GetComponent<CardScreen>().onPanelUp -= OnCardPanelUp;

        if (gm.cardSelectUI.GetComponent<CardScreen>().cardSelectedAlready)
        {
            activeButton.animateClick();

            rewardSelected();

            return;
        }

        activeButton.clickedFlag = false;

    }

    /// <summary>
    /// Same centered-button pattern as cards, with the artifact sprite and no val.
    /// </summary>
    public void createArtifactReward()
    {

        GameObject go = Instantiate(rewardScreenButtonCenteredPrefab, new Vector3(0,0,0), Quaternion.identity);
        RewardScreenButton rsc =  go.GetComponent<RewardScreenButton>();

        rsc.image.sprite = artifactSprite;

         
        
        rsc.image.SetNativeSize();

        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        rsc.OnClick += newArtifactButtonClicked;
        
        rewardBtns.Add(rsc);
    }

    private void rewardButtonClickSfx()
    {
        SoundEffectManager.instance.uiButtonHeavyClicked();
    }

    /// <summary>
    /// Follows the card flow. The first open fetches ArtifactScreen from gm.artifactWinUI and calls
    /// selectNewArtifact; later opens only reactivate it.
    /// </summary>
    private void newArtifactButtonClicked(object sender, EventArgs e)
    {
        
        if(rewardPanelIsDown)
            return;
        
        rewardPanelIsDown = true;

        RewardScreenButton RSButton = (RewardScreenButton) sender;

        activeButton = RSButton;

        RSButton.image.gameObject.SetActive(true);

        rewardButtonClickSfx();
        

        if(_artifactScreen == null)
        {
            _artifactScreen = gm.artifactWinUI.GetComponent<ArtifactScreen>();
            gm.selectNewArtifact();
            _artifactScreen.onPanelUp += ArtifactScreenOnonPanelUp;
        }
        else
        {
            _artifactScreen.gameObject.SetActive(true);
            _artifactScreen.onPanelUp += ArtifactScreenOnonPanelUp;
        }
        

    }
    /// <summary>
    /// Counts the claim only when artifactSelected is set. Otherwise the button is reset for
    /// another try.
    /// </summary>
    private void ArtifactScreenOnonPanelUp(object sender, EventArgs e)
    {
        rewardPanelIsDown = false;
        _artifactScreen.onPanelUp -= ArtifactScreenOnonPanelUp;

        if(_artifactScreen.artifactSelected)
        {
            activeButton.animateClick();

            rewardSelected();
            
            return;
        }


        activeButton.clickedFlag = false;
    }

    /// <summary>
    /// Uses the same sprite as the normal artifact reward but is wired to a separate handler and
    /// screen.
    /// </summary>
    public void createExtraArtifactReward()
    {

        GameObject go = Instantiate(rewardScreenButtonCenteredPrefab, new Vector3(0,0,0), Quaternion.identity);
        RewardScreenButton rsc =  go.GetComponent<RewardScreenButton>();

        rsc.image.sprite = artifactSprite;

         
        
        rsc.image.SetNativeSize();

        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        rsc.OnClick += newExtraArtifactButtonClicked;
        
        rewardBtns.Add(rsc);
    }

    /// <summary>
    /// Uses gm.extraArtifactWinUI and selectExtraNewArtifact, cached in its own field, so it does
    /// not share state with the normal artifact screen.
    /// </summary>
    private void newExtraArtifactButtonClicked(object sender, EventArgs e)
    {
        
        if(rewardPanelIsDown)
            return;
        
        rewardPanelIsDown = true;

        RewardScreenButton RSButton = (RewardScreenButton) sender;

        activeButton = RSButton;

        RSButton.image.gameObject.SetActive(true);

        rewardButtonClickSfx();
        

        if(_ExtraArtifactScreen == null)
        {
            _ExtraArtifactScreen = gm.extraArtifactWinUI.GetComponent<ArtifactScreen>();
            gm.selectExtraNewArtifact();
            _ExtraArtifactScreen.onPanelUp += ExtraArtifactScreenOnonPanelUp;
        }
        else
        {
            _ExtraArtifactScreen.gameObject.SetActive(true);
            _ExtraArtifactScreen.onPanelUp += ExtraArtifactScreenOnonPanelUp;
        }
        

    }
    /// <summary>
    /// Same outcome check as the normal artifact handler, read from the extra screen's
    /// artifactSelected.
    /// </summary>
    private void ExtraArtifactScreenOnonPanelUp(object sender, EventArgs e)
    {
        rewardPanelIsDown = false;
        _ExtraArtifactScreen.onPanelUp -= ExtraArtifactScreenOnonPanelUp;

        if(_ExtraArtifactScreen.artifactSelected)
        {
            activeButton.animateClick();

            rewardSelected();
            
            return;
        }


        activeButton.clickedFlag = false;
    }

    /// <summary>
    /// Centered button with the ritual sprite; the handler reads no val.
    /// </summary>
    public void createRitualReward()
    {

        GameObject go = Instantiate(rewardScreenButtonCenteredPrefab, new Vector3(0,0,0), Quaternion.identity);
        RewardScreenButton rsc =  go.GetComponent<RewardScreenButton>();

        rsc.image.sprite = ritualSprite;
        rsc.image.SetNativeSize();


        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
 
        rsc.OnClick += newRitualButtonClicked;
        
        rewardBtns.Add(rsc);

    }
    /// <summary>
    /// The first open fetches the ritual CardScreen and calls selectNewRitualCard; later opens
    /// reactivate it.
    /// </summary>
    private void newRitualButtonClicked(object sender, EventArgs e)
    {
        if(rewardPanelIsDown)
            return;
        
        rewardPanelIsDown = true;

        RewardScreenButton RSButton = (RewardScreenButton) sender;

        activeButton = RSButton;

        RSButton.image.gameObject.SetActive(true);

        rewardButtonClickSfx();
        
        if(_ritualScreen == null)
        {
            _ritualScreen = gm.ritualWinUI.GetComponent<CardScreen>();
            gm.selectNewRitualCard();
            _ritualScreen.onPanelUp += OnRitualCardPanelUp;
        }
        else
        {
            _ritualScreen.gameObject.SetActive(true);
            _ritualScreen.onPanelUp += OnRitualCardPanelUp;
        }
    }

    /// <summary>
    /// A claim counts when cardSelectedAlready is set on the ritual screen. Otherwise clickedFlag
    /// is cleared.
    /// </summary>
    private void OnRitualCardPanelUp(object sender, EventArgs e)
    {

        rewardPanelIsDown = false;

        _ritualScreen.onPanelUp -= OnRitualCardPanelUp;

        if (_ritualScreen.cardSelectedAlready)
        {
            activeButton.animateClick();

            rewardSelected();

            return;
        }

        activeButton.clickedFlag = false;

    }

    /// <summary>
    /// Centered button with the ship sprite; the reward's content is chosen in the screen that the
    /// click opens.
    /// </summary>
    public void createShipReward()
    {

        GameObject go = Instantiate(rewardScreenButtonCenteredPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        RewardScreenButton rsc = go.GetComponent<RewardScreenButton>();

        rsc.image.sprite = shipSprite;
        rsc.image.SetNativeSize();

        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        rsc.OnClick += newShipButtonClicked;

        rewardBtns.Add(rsc);

    }
    /// <summary>
    /// Players with the Silo character type get UpgradeSIloPanel from gm.siloWinUI; every other
    /// type gets ShiprewardScreen from gm.shipWinUI. Both call gm.selectNewShip on first open and
    /// share OnShipPanelUp.
    /// </summary>
    private void newShipButtonClicked(object sender, EventArgs e)
    {

        if(rewardPanelIsDown) { return; }

        rewardPanelIsDown = true;

        RewardScreenButton RSButton = (RewardScreenButton)sender;

        activeButton = RSButton;

        RSButton.image.gameObject.SetActive(true);

        rewardButtonClickSfx();

        if (gm.playerManager.characterType == PlayerManager.CharacterType.Silo)
        {
            if (_silorewardScreen == null)
            {
                _silorewardScreen = gm.siloWinUI.GetComponent<UpgradeSIloPanel>();
                gm.selectNewShip();
                _silorewardScreen.onPanelUp += OnShipPanelUp;
            }
            else
            {
                _silorewardScreen.gameObject.SetActive(true);
                _silorewardScreen.onPanelUp += OnShipPanelUp;
            }
        }
        else
        {
            if (_shiprewardScreen == null)
            {
                _shiprewardScreen = gm.shipWinUI.GetComponent<ShiprewardScreen>();
                gm.selectNewShip();
                _shiprewardScreen.onPanelUp += OnShipPanelUp;
            }
            else
            {
                _shiprewardScreen.gameObject.SetActive(true);
                _shiprewardScreen.onPanelUp += OnShipPanelUp;
            }
        }
    }

    /// <summary>
    /// characterType is read again to pick which screen to unsubscribe from. The Silo panel reports
    /// through rewardSelected, the ship screen through shipAlreadySelected. If neither reports a
    /// pick, clickedFlag is reset.
    /// </summary>
    private void OnShipPanelUp(object sender, EventArgs e)
    {

        rewardPanelIsDown = false;

        if (gm.playerManager.characterType == PlayerManager.CharacterType.Silo)
        {

            _silorewardScreen.onPanelUp -= OnShipPanelUp;

            if (_silorewardScreen.rewardSelected)
            {
                activeButton.animateClick();

                rewardSelected();

                return;
            }
        }
        else
        {
            _shiprewardScreen.onPanelUp -= OnShipPanelUp;

            if (_shiprewardScreen.shipAlreadySelected)
            {
                activeButton.animateClick();

                rewardSelected();

                return;
            }
        }



        activeButton.clickedFlag = false;
    }

    /// <summary>
    /// Centered button with the boss sprite for a boss battle modifier reward.
    /// </summary>
    public void createBossReward()
    {

        GameObject go = Instantiate(rewardScreenButtonCenteredPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        RewardScreenButton rsc = go.GetComponent<RewardScreenButton>();

        rsc.image.sprite = bossSprite;
        rsc.image.SetNativeSize();

        go.transform.SetParent(buttonsPanel.transform);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        rsc.OnClick += newBossButtonClicked;

        rewardBtns.Add(rsc);

    }
    
    /// <summary>
    /// The first open fetches BossBattleModsScreen from gm.bossWinUI and calls
    /// selectNewBossBattleMod; later opens only reactivate it.
    /// </summary>
    private void newBossButtonClicked(object sender, EventArgs e)
    {

        if(rewardPanelIsDown) { return; }

        rewardPanelIsDown = true;

        RewardScreenButton RSButton = (RewardScreenButton)sender;

        activeButton = RSButton;

        RSButton.image.gameObject.SetActive(true);

        rewardButtonClickSfx();

        if (_bossBattleModsScreen == null)
        {
            _bossBattleModsScreen = gm.bossWinUI.GetComponent<BossBattleModsScreen>();
            gm.selectNewBossBattleMod();
            _bossBattleModsScreen.onPanelUp += OnBossPanelUp;
        }
        else
        {
            _bossBattleModsScreen.gameObject.SetActive(true);
            _bossBattleModsScreen.onPanelUp += OnBossPanelUp;
        }
    }

    /// <summary>
    /// The claim counts when alreadySelected is set. Otherwise the button's clickedFlag is cleared
    /// so it can be clicked again.
    /// </summary>
    private void OnBossPanelUp(object sender, EventArgs e)
    {

        rewardPanelIsDown = false;

        
        _bossBattleModsScreen.onPanelUp -= OnBossPanelUp;

        if (_bossBattleModsScreen.alreadySelected)
        {
            activeButton.animateClick();

            rewardSelected();

            return;
        }
        
        activeButton.clickedFlag = false;
    }


    public void setRewards(List<string> rewards)
    {
    }

    void Update()
    {
        
    }
}
