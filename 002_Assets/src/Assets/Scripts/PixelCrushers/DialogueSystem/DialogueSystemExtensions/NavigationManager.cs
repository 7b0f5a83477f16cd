/*
 * Keeps one scene-navigation object alive across loads and tracks which scene the game left and
 * which it is entering. loadEncounter records both scenes, can save the game and Dialogue System
 * slot 1, resets shared data and loads the target scene by its enum name. When Unity reports the
 * load, OnLevelFinishedLoading stops the loading animation, raises OnSceneTransition with both
 * scenes and reads slot 1 back. As a persistence participant it writes every RandomManager stream,
 * the elapsed play time and, for run scenes only, the last scene into GameData, while LoadData
 * reads nothing back.
 */
using System;
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Log;
using GalvoLia.Common.Patterns;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class NavigationManager : MonoBehaviour, IDataPersistence
{
   public Animator loadingTransition;
   public DataPersistenceManager dataPersistenceManager;
   CLogger logger;

   protected static Dictionary<string, int> sceneDict;
  
   /// <summary>
   /// previousScene and currentScene always change together: the old current becomes previous
   /// before the new value is written.
   /// </summary>
   public SceneEnums previousScene;
   public SceneEnums currentScene;

   /// <summary>
   /// Raised from OnLevelFinishedLoading with the scene pair as it stood when Unity finished the
   /// load.
   /// </summary>
   public EventHandler<SceneLoadedEventArgs> OnSceneTransition;
   public GameObject outOfFocus;
   public string luaString;
   
   /// <summary>
   /// Awake casts a build index to this enum and loadEncounter loads scenes by the member's name,
   /// so both the order and the spelling have to match the project's scenes; for example, build
   /// index 3 is read as Battle.
   /// </summary>
   public enum SceneEnums
   {
      StartScreen,
      Intro,
      MenuScreen,
      Battle,
      RandomEncounter,
      CardStore,
      ShipStore,
      ResearchCenter,
      WormholeChoices,
      Pandemonium,
      ActScreen,
      TollScreen,
      BossReveal,
      DemoCompletedScene,
      Dialogue,
      RunUnlocks,
      Credits,
      AbyssChilling,
      Codex,
      Outro
   }

   public static NavigationManager instance { get; private set; }

   void Awake()
   {
      logger = CLogManager.Instance.GetLogger(this);
      // A later copy destroys itself and returns before it takes the instance or subscribes to
      // focus changes, so the first manager is the one that persists.
      if (instance != null)
      {
         logger.Info("Found more than one Navigation Manager in the scene. Destroying the newest one.");
         Destroy(gameObject);
         return;
      }

      instance = this;
      // Surviving scene loads lets the scene pair and the sceneLoaded subscription made in Start
      // carry over from one scene to the next.
      DontDestroyOnLoad(gameObject);
      previousScene = currentScene;
      // currentScene here comes from the active scene's build index, so a game started in any
      // scene begins with the matching enum value.
      currentScene = (SceneEnums)SceneManager.GetActiveScene().buildIndex;
      Application.focusChanged += ApplicationOnfocusChanged;
      // In the Editor the game keeps running when the editor window loses focus.
      if(Application.isEditor)
         Application.runInBackground = true;
   }

   void ApplicationOnfocusChanged(bool obj)
   {
   }
   
   /// <summary>
   /// Each RandomManager stream is serialized into its own GameData field, so every stream's state
   /// is stored separately next to the seed.
   /// </summary>
   public void SaveData(GameData data)
   {
      data.seed = RandomManager.instance.seed;
      data.gmRandom = RandomManager.Serialize(RandomManager.instance.gmRandom);
      data.encRandom = RandomManager.Serialize(RandomManager.instance.encRandom);
      data.battleRandom = RandomManager.Serialize(RandomManager.instance.battleRandom);
      data.rewardsRandom = RandomManager.Serialize(RandomManager.instance.rewardsRandom);
      data.eventsRandom = RandomManager.Serialize(RandomManager.instance.eventsRandom);
      data.bonusWaveRandom = RandomManager.Serialize(RandomManager.instance.bonusWaveRandom);
      data.creditsRandom = RandomManager.Serialize(RandomManager.instance.creditsRandom);
      data.diceRandom = RandomManager.Serialize(RandomManager.instance.diceRandom);
      data.cardsRandom = RandomManager.Serialize(RandomManager.instance.cardsRandom);
      data.ritualRandom = RandomManager.Serialize(RandomManager.instance.ritualRandom);
      data.artifactsRandom = RandomManager.Serialize(RandomManager.instance.artifactsRandom);
      data.shipsRandom = RandomManager.Serialize(RandomManager.instance.shipsRandom);
      data.modsRandom = RandomManager.Serialize(RandomManager.instance.modsRandom);
      data.timeElapsedSeconds = TimeElapsedManager.instance.timeElapsedSeconds;
      
      // Menus, intro, dialogue, codex, credits, outro and similar scenes return here after the
      // random states and time are already written, leaving data.lastScene as it was; saving from
      // Codex after a CardStore visit still records CardStore.
      if (currentScene == SceneEnums.MenuScreen || currentScene == SceneEnums.Intro ||currentScene == SceneEnums.StartScreen ||currentScene == SceneEnums.RunUnlocks || currentScene == SceneEnums.DemoCompletedScene || currentScene == SceneEnums.Dialogue || currentScene == SceneEnums.Codex || currentScene == SceneEnums.AbyssChilling || currentScene == SceneEnums.Credits || currentScene == SceneEnums.Outro)
      {
         return;
      }
      data.lastScene = currentScene;
   }

    /// <summary>
    /// Nothing is restored here; the scene fields come only from Awake and loadEncounter.
    /// </summary>
    public void LoadData(GameData data)
    {
    }

    // Start is called before the first frame update
   void Start()
    {
       // Cached in Start, so loadEncounter needs Start to have run before it can save.
       dataPersistenceManager = DataPersistenceManager.instance;
       SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
   
   /// <summary>
   /// Sets the Dialogue System Lua variable DataLoaded to true.
   /// </summary>
   private void SaveSystemOnsaveDataApplied()
   {
      DialogueLua.SetVariable("DataLoaded", true);
   }

   // Update is called once per frame
   void Update()
   {
   }
   

   /// <summary>
   /// The scene fields are updated before saving, so any SaveData run during SaveGame already sees
   /// the destination; going from Battle to CardStore stores CardStore as lastScene.
   /// </summary>
   public void loadEncounter(SceneEnums sceneID, bool condition = true, bool measureTimePlayed = true)
   {
      previousScene = currentScene;
      currentScene = sceneID;
      // Time counting is switched for the coming scene before the load starts.
      TimeElapsedManager.instance.counting = measureTimePlayed;
      
      // With condition false neither save runs, and the load that follows reads back whatever slot
      // 1 last held.
      if(condition){
         dataPersistenceManager.SaveGame();
         // Slot 1 is the slot OnLevelFinishedLoading reads back, which is how Dialogue System
         // state crosses the load.
         SaveSystem.SaveToSlot(1);
      }

      // Shared references and the language setting are reset before the load starts.
      ReferenceManager.instance.resetData();
      SettingsManager.instance.UpdateLanguageSetting();
      
      SaveSystem.LoadScene(sceneID.ToString());
   }

   /// <summary>
   /// Runs for every Unity scene load, including ones not started through loadEncounter, and then
   /// reports the scene pair left by the last loadEncounter call.
   /// </summary>
   void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
   {
      logger.Info($"Scene transitioned from {previousScene} to {currentScene}");
      // The null-conditional lets a manager without a loading animator still finish the
      // transition.
      loadingTransition?.SetTrigger("Stop");
      OnSceneTransition?.Invoke(this, new SceneLoadedEventArgs(previousScene, currentScene));
      SaveSystem.LoadFromSlot(1);
   }
   
   /// <summary>
   /// Compared with PlayerManager, which returns 0.
   /// </summary>
   public int LoadPriority()
   {
      return 1;
   }

   /// <summary>
   /// This list is narrower than the one SaveData skips: Codex, Credits, Dialogue and similar
   /// scenes are not counted as starting scenes.
   /// </summary>
   public bool IsStartingScene()
   {
      return (currentScene == SceneEnums.MenuScreen
              || currentScene == SceneEnums.Intro
              || currentScene == SceneEnums.StartScreen);
   }

   /// <summary>
   /// BossReveal counts as a battle scene as well as Battle.
   /// </summary>
   public bool IsBattleScene()
   {
      return (currentScene == SceneEnums.Battle
              || currentScene == SceneEnums.BossReveal);
   }
   
}

/// <summary>
/// Carries the scene the game left and the scene it loaded to OnSceneTransition handlers.
/// </summary>
public class SceneLoadedEventArgs : EventArgs
{
   public NavigationManager.SceneEnums PreviousScene;
   public NavigationManager.SceneEnums LoadedScene;
   public SceneLoadedEventArgs(NavigationManager.SceneEnums previousScene, NavigationManager.SceneEnums loadedScene)
   {
      this.PreviousScene = previousScene;
      this.LoadedScene = loadedScene;
   }
}
