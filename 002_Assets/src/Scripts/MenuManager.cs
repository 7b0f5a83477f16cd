/*
 * Runs the main menu. It reads saved progress through the IDataPersistence callbacks to decide
 * which of New Game, Continue and Abandon are shown, starts, continues or resets runs, and opens
 * side scenes and external pages. Any input event resets an idle timer, and after about a minute
 * of idle time with the menu panel visible it moves to the AbyssChilling scene. initMenu must run
 * before the methods that log or navigate, since it fetches the logger and the persistence,
 * navigation and analytics singletons.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using PixelCrushers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour, IDataPersistence
{
    public DataPersistenceManager dpManager;
    public CardManager cardManager;
    public PlayerManager playerManager;
    public ShipManager shipManager;
    public NavigationManager navigationManager;
    public DiceManager diceManager;
    
    private CLogger logger;
    public AnalyticsManager analyticsManager;
    public GameObject settings;
    public GameObject echoesScreen;
    
    /**
     * Upon continuing existing game...
     * What scene do we drop the player off on?
     */
    public NavigationManager.SceneEnums sceneToLoad;
    public RunInitManager runInitManager;
    public VersionManager versionManager;
    public GameObject charSelect;
    public GameObject wishListButton;
    public GameObject demoWelcomeScreen; // Bespoke warning popup for demo build
    public GameObject menuPanel; // Used for opening and closing the welcome popup
    public GameObject abandonPanel;
    public Button continueButton;
    public Button newGameButton;
    public Button abandonGameButton;
    public Button abyssButton;
    public bool gameInProgress;

    public event EventHandler NewGameStarted;
    
    private void Start()
    {
        // One-shot subscription: the handler removes itself the first time save data is applied.
        PixelCrushers.SaveSystem.saveDataApplied += OnSaveSystemOnsaveDataApplied;
        InputSystem.onEvent += (eventPtr, device) =>
        {
            // Acts as a marker of recent activity. This is used to determine whether the menu
            // is idle and can proceed to the Abyss
            idleTimeElapsed = 0;
        };
    }

    public void OnEnable()
    {
        ReferenceManager.instance.menuManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.menuManager = null;
    }

    private void OnSaveSystemOnsaveDataApplied()
    {
        PixelCrushers.SaveSystem.saveDataApplied -= OnSaveSystemOnsaveDataApplied;
    }

    public void initMenu()
    {
        dpManager = DataPersistenceManager.instance;
        navigationManager = NavigationManager.instance;

        analyticsManager = AnalyticsManager.instance;
        analyticsManager.Initialize();
        
        logger = GalvoLia.Common.Patterns.Singleton<CLogManager>.Instance.GetLogger(this);
        // Starts an asynchronous load of the Build asset; the request is not awaited here.
        Resources.LoadAsync("Build", typeof(BuildScriptableObject)); // Loading in the build data
        var shouldOpenDemoWelcome = PlayerPrefs.GetInt("DemoWelcome");
        var openAbyssPrefs = PlayerPrefs.GetInt("AbyssChilling");

        demoWelcomeScreen.SetActive(false);
        menuPanel.SetActive(true);
        wishListButton.SetActive(false);

        DataPersistenceManager.instance.ChangeSelectedProfileId("0");
    }
    
    public void SaveData(GameData data)
    {
        data.gameInProgress = gameInProgress;
    }

    /// <summary>
    /// sceneToLoad is what ContinueGame later loads. The tutorial playlist is chosen only when
    /// tutorial mode is on and the combat tutorial has not been had; e.g. enabled true with
    /// hadCombatTutorial true gives the regular playlist.
    /// </summary>
    public void LoadData(GameData data)
    {
        sceneToLoad = data.lastScene;
        gameInProgress = data.gameInProgress;
        MusicManager.instance.newGameStarted(playTutorial:data.tutorial.tutorialModeEnabled && !data.tutorial.hadCombatTutorial);
        // With a run in progress Continue and Abandon are shown and New Game is hidden; otherwise
        // the reverse.
        continueButton.gameObject.SetActive(gameInProgress);
        abandonGameButton.gameObject.SetActive(gameInProgress);
        newGameButton.gameObject.SetActive(!gameInProgress);
    }

    public void OpenAbyss()
    {
        navigationManager.loadEncounter(NavigationManager.SceneEnums.AbyssChilling, condition:false);
    }

    public void OpenCredits()
    {
        navigationManager.loadEncounter(NavigationManager.SceneEnums.Credits, condition:false);
    }
    
    public void WishList()
    {
        Application.OpenURL(DemoManager.STEAM_PAGE);
    }
    
    public void JoinDiscord()
    {
        // Pick the community server by the selected language
        Locale curLocale = LocalizationSettings.SelectedLocale;
        var availableLocales = LocalizationSettings.AvailableLocales;
        // GetLocale returns the available zh-Hans locale; only an exact match with the selected
        // locale opens the QQ server, and every other locale falls through to Discord.
        if (curLocale == availableLocales.GetLocale(new LocaleIdentifier("zh-Hans")))
        {
            Application.OpenURL(DemoManager.QQ_SERVER);
            return;
        }
        // Default value
        Application.OpenURL(DemoManager.DISCORD_SERVER);
    }

    public void GiveFeedback()
    {
        Application.OpenURL(DemoManager.FEEDBACK_FORM);
    }

    public void AbandonButtonClick()
    {
        abandonPanel.SetActive(true);
    }

    /// <summary>
    /// Resets persisted data by creating and immediately saving a fresh game, then shows only New
    /// Game and highlights it.
    /// </summary>
    public void AbandonGame()
    {
        logger.Info("abandoning");

        gameInProgress = false;

        var dpManager = DataPersistenceManager.instance;

        dpManager.NewGame();
        dpManager.SaveGame();

        newGameButton.gameObject.SetActive(true);
        continueButton.gameObject.SetActive(false);
        abandonGameButton.gameObject.SetActive(false);

        StartCoroutine(highlightButton());
    }

    /// <summary>
    /// Same reset and button swap as AbandonGame, but without moving the selection highlight.
    /// </summary>
    public void AbandonGameFromUnlock()
    {
        logger.Info("AbandonGameFromUnlock");

        // HAVE THIS DO THE SAME AS "AbandonGame"
        gameInProgress = false;

        DataPersistenceManager.instance.NewGame();
        DataPersistenceManager.instance.SaveGame();

        newGameButton.gameObject.SetActive(true);
        continueButton.gameObject.SetActive(false);
        abandonGameButton.gameObject.SetActive(false);
    }

    public void selectMenu()
    {
        StartCoroutine(highlightButton());
    }

    /// <summary>
    /// Waits one frame before selecting, then picks New Game when it is active, otherwise Continue.
    /// OnSelect is called directly so the button also takes on its selected visual state.
    /// </summary>
    private IEnumerator highlightButton()
    {
        yield return null;
        
        if (newGameButton.gameObject.activeSelf)
        {
            newGameButton.Select();
            newGameButton.OnSelect(null);
        } else
        {
            continueButton.Select();
            continueButton.OnSelect(null);
        }
    }

    public void NewGame()
    {
        charSelect.SetActive(true);
    }

    public void Codex()
    {
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.Codex, condition: false);
    }

    public void newgameStarted()
    {
        logger.Info("starting new game");
        // Disabling the Button component makes further clicks on New Game do nothing while the run
        // starts.
        newGameButton.gameObject.GetComponent<Button>().enabled = false;

        versionManager.NewGameStarted();
        // Listeners run before gameInProgress becomes true, so they still see the old value if
        // they read it.
        NewGameStarted?.Invoke(this,EventArgs.Empty);
        gameInProgress = true;
        
        // from GameManager -> Singleton
        TimeElapsedManager.instance.timeElapsedSeconds = 0f;
        EnemiesSpawnedTracker.instance.NewRunStarted();
    }

    public void StartPandemonium()
    {
    }

    void Update()
    {
        // Escape only hides settings here; menuPanel is not reactivated by this path.
        if (Keyboard.current.escapeKey.wasPressedThisFrame && settings.activeSelf)
        {
            settings.SetActive(false);
        }
    }
    
    public void StartIntro()
    {
        PlayerPrefs.SetInt("IntroSeen", 0);
        navigationManager.loadEncounter(NavigationManager.SceneEnums.Intro,condition:false);
    }

    public void ContinueGame()
    {
        logger.Info("continue existing game");
        
        // start from the last saved scene
        PixelCrushers.SaveSystem.SaveToSlot(1);
        // Enters current scene persisted from last autosave
        navigationManager.loadEncounter(sceneToLoad, condition: false);
    }

    public void ExitWelcomeDemoPanel()
    {
        demoWelcomeScreen.SetActive(false);
        menuPanel.SetActive(true);
    }

    public void OpenSettings()
    {
        menuPanel.SetActive(false);
        settings.SetActive(true);
    }

    public int LoadPriority()
    {
        return 0;
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Runs on the fixed timestep, where Time.deltaTime equals the fixed step; at 0.02 s per step,
    /// 3000 steps without input reach the 60 s threshold. Hiding menuPanel for settings or
    /// character select holds the timer at zero.
    /// </summary>
    public void FixedUpdate()
    {
        if (menuPanel.activeSelf)
        {
            idleTimeElapsed += Time.deltaTime;

            // If the menu has been idle for 60 seconds, enter the Abyss
            if (idleTimeElapsed >= 60f && !goingAbyssChilling)
            {
                NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.AbyssChilling, condition:false);
                goingAbyssChilling = true;
            }
        }
        else
        {
            // Reset the idle timer if the user tries to play the game from the menu
            idleTimeElapsed = 0f;
        }
    }

    /// <summary>
    /// Reset to zero by the Input System hook in Start whenever any input arrives.
    /// </summary>
    private float idleTimeElapsed = 0;
    /// <summary>
    /// Set once the idle scene load has been requested; while true, FixedUpdate requests no further
    /// loads.
    /// </summary>
    private bool goingAbyssChilling = false;
}
