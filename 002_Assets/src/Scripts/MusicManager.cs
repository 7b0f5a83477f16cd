/*
 * Drives background music by turning scene transitions into Music values and handing them to a
 * swappable player object that posts AkSoundEngine events and sets the "Music" state. Awake keeps
 * the first manager alive across scene loads and installs a RegularPlayer. newGameStarted later
 * replaces it with a RegularPlayer or ChillPlayer bound to the tutorial or gameplay playlist.
 * Start subscribes onSceneTransition to NavigationManager, which picks a Music value for each
 * loaded scene; it uses the isLastBoss flag that LoadData derives from saved game data to choose
 * boss music for battles. Each player remembers the last value it played, posts a stop event for
 * it and a play event for the new one, and skips both when moving within the Combat/Idle pair or
 * the LastMoments/LastBoss pair, so those tracks keep running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using PixelCrushers;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.InputSystem.XInput;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour, IDataPersistence
{
    /// <summary>
    /// Set only by the first manager to reach Awake; any later manager destroys its own GameObject
    /// instead of replacing this.
    /// </summary>
    public static MusicManager instance { get; private set; }
    private CLogger logger;

    /// <summary>
    /// Becomes the suffix of the "Play_" and "Resume_" event names. It is copied into a player when
    /// the player is constructed, so a change only takes effect when newGameStarted builds the next
    /// player.
    /// </summary>
    private string interactivePlaylistName = "Gameplay_Music";
    /// <summary>
    /// Set by LoadData; while true, Battle and BossReveal scenes request LastBoss instead of
    /// Combat.
    /// </summary>
    private bool isLastBoss = false;

    private bool tutorialPlaylist { get; set; }
    
    /// <summary>
    /// None is each player's starting value; leaving it posts no stop event.
    /// </summary>
    public enum Music {
        None,
        Intro,
        Menu,
        Combat,
        Idle,
        LastMoments,
        LastBoss,
        Combat_Victory,
        Combat_Loss,
        AbyssChilling,
        Credits,
        Outro
    }

    /// <summary>
    /// Replaced wholesale by newGameStarted, so the new player forgets what the old one was playing
    /// and starts again from None.
    /// </summary>
    public AbstractPlayer Player { get; private set; }
    public bool IsPlaying { get; private set; }
    
    protected virtual void Awake()
    {
        // The logger is fetched before the duplicate check so that a duplicate can log before it
        // is destroyed.
        logger = GalvoLia.Common.Patterns.Singleton<CLogManager>.Instance.GetLogger(this);

        if (instance != null)
        {
            logger.Info("Found more than one Music Manager in the scene. Destroying the newest one.");
            Destroy(this.gameObject);
            return;
        }

        if (Player == null)
        {
            // Starts on the gameplay playlist in regular mode until newGameStarted chooses
            // otherwise.
            Player = new RegularPlayer(gameObject, logger, "Gameplay_Music");
        }
        
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Keeps the shared state for both strategies: currentlyPlaying is the only memory of what is
    /// audible, and subclasses compare it with the requested value to decide which stop and play
    /// events to post.
    /// </summary>
    public abstract class AbstractPlayer
    {
        protected Music currentlyPlaying = Music.None;
        protected string interactivePlaylistName;
        protected GameObject gameObject;
        protected CLogger logger;
        
        public abstract void Play(Music music);
        
        /// <summary>
        /// A move between two members of the same group keeps the running event and only changes
        /// the interactive state.
        /// </summary>
        protected IEnumerable<Music> interactiveMusic = new[] {Music.Combat, Music.Idle};
        protected IEnumerable<Music> interactiveBossMusic = new[] {Music.LastMoments, Music.LastBoss};
        
        protected AbstractPlayer(GameObject gameObject, CLogger logger, string interactivePlaylistName)
        {
            this.gameObject = gameObject;
            this.logger = logger;
            this.interactivePlaylistName = interactivePlaylistName;
        }

        /// <summary>
        /// Only Combat and LastBoss map to the "Combat" state; every other value, including Idle
        /// and LastMoments, maps to "Map". For example, LastMoments to LastBoss flips the state
        /// from Map to Combat without posting any event.
        /// </summary>
        public void setInteractiveState(Music music)
        {
            if(music == Music.Combat || music == Music.LastBoss)
            {
                logger.Debug("Setting interactive state to Combat");
                AkSoundEngine.SetState("Music", "Combat");
            }
            else
            {
                logger.Debug("Setting interactive state to Map");
                AkSoundEngine.SetState("Music", "Map");
            }
        }
        
        public void StopAll() {
            logger.Debug("Stopping all music");
            AkSoundEngine.PostEvent("Stop_All_Music", gameObject);
        }
        
        /// <summary>
        /// Every event is posted on the manager's own GameObject, so the stop events and StopAll
        /// target the same emitter as the play events.
        /// </summary>
        protected void PostEvent(string eventName)
        {
            logger.Debug("Posting Music Event: " + eventName);
            AkSoundEngine.PostEvent(eventName, gameObject);
        }
    }

    public class RegularPlayer : AbstractPlayer
    {
        public RegularPlayer(GameObject gameObject, CLogger logger, string interactivePlaylistName) : base(gameObject, logger, interactivePlaylistName)
        {
        }
        
        /// <summary>
        /// Works in two phases, stopping what currentlyPlaying names and then starting the
        /// requested value, and records the new value only afterwards, because both switches must
        /// compare against the old value.
        /// </summary>
        public override void Play(Music music)
        {
            if (music == currentlyPlaying)
            {
                return;
            }
            logger.Debug($"Changing music from {currentlyPlaying} to {music}");
            
            // Stop previous music event
            switch (currentlyPlaying)
            {
                case Music.Intro:
                    PostEvent("Stop_Intro");
                    break;
                case Music.Outro:
                    PostEvent("Stop_Intro");
                    break;
                case Music.Credits:
                    PostEvent("Stop_Dance_of_the_Dredged");
                    break;
                case Music.Menu:
                    PostEvent("Stop_Menu");
                    break;
                case Music.Combat:
                case Music.Idle:
                    // A victory pauses the interactive playlist instead of stopping it, so that a
                    // later Combat or Idle can resume it.
                    if (!interactiveMusic.Contains(music))
                    {
                        if (music == Music.Combat_Victory)
                        {
                            PostEvent("Pause_Interactive_Music");
                        }
                        else
                        {
                            PostEvent("Stop_Interactive_Music");    
                        }
                    }
                    break;
                case Music.LastMoments:
                case Music.LastBoss:
                    if (!interactiveBossMusic.Contains(music))
                    {
                        PostEvent("Stop_Last_Moments_Music");
                    }
                    break;
                case Music.Combat_Victory:
                    PostEvent("Stop_Combat_Win");
                    break;
                case Music.Combat_Loss:
                    PostEvent("Stop_Combat_Loss");
                    break;
                case Music.AbyssChilling:
                    PostEvent("Stop_Jukebox");
                    break;
                case Music.None:
                    break;
            }
            
            // Play new music event
            switch (music)
            {
                case Music.Credits:
                    setInteractiveState(music);
                    PostEvent("Play_Dance_of_the_Dredged");
                    break;
                case Music.LastMoments:
                case Music.LastBoss:
                    setInteractiveState(music);
                    // A new boss track is started only when coming from outside the boss pair;
                    // inside the pair only the state changes.
                    if (!interactiveBossMusic.Contains(currentlyPlaying))
                    {
                        logger.Info("Playing Last_Moments_Music");
                        PostEvent("Play_Last_Moments_Music");
                    }
                    break;
                case Music.Combat:
                case Music.Idle:
                    setInteractiveState(music);
                    // Pairs with the pause above. For example, Combat to Combat_Victory posts
                    // Pause_Interactive_Music and Play_Combat_Win; a following Idle posts
                    // Stop_Combat_Win, sets Map and posts Resume_Gameplay_Music.
                    if (currentlyPlaying == Music.Combat_Victory)
                    {
                        logger.Debug("Playing Resume_" + interactivePlaylistName);
                        PostEvent("Resume_" + interactivePlaylistName);
                    } 
                    else if (!interactiveMusic.Contains(currentlyPlaying))
                    {
                        logger.Debug("Playing Play_" + interactivePlaylistName);
                        PostEvent("Play_" + interactivePlaylistName);    
                    }
                    break;
                case Music.Combat_Victory:
                    PostEvent("Play_Combat_Win");
                    break;
                case Music.Combat_Loss:
                    PostEvent("Play_Combat_Loss");
                    break;
                
                // These values start nothing, but currentlyPlaying still changes, so leaving them
                // later posts their stop events.
                case Music.Intro:
                    break;
                case Music.Menu:
                    break;
                case Music.Outro:
                    break;
            }
            
            currentlyPlaying = music;
        }
    }
    
    /// <summary>
    /// Keeps the interactive playlist running wherever it can. Combat and Idle never set the
    /// interactive state here, and victory and loss post nothing, so the playlist is neither paused
    /// nor restarted around a fight.
    /// </summary>
    public class ChillPlayer : AbstractPlayer
    {
        public ChillPlayer(GameObject gameObject, CLogger logger, string interactivePlaylistName) : base(gameObject, logger, interactivePlaylistName)
        {
        }
        
        public override void Play(Music music)
        {
            if (music == currentlyPlaying)
            {
                return;
            }

            // Chill mode does not interrupt the idle/combat playlist
            if (interactiveMusic.Contains(music) && interactiveMusic.Contains(currentlyPlaying))
            {
                return;
            }
            
            logger.Debug($"Changing music from {currentlyPlaying} to {music}");
            
            switch (currentlyPlaying)
            {
                case Music.Intro:
                    PostEvent("Stop_Intro");
                    break;
                case Music.Credits:
                    PostEvent("Stop_Dance_of_the_Dredged");
                    break;
                case Music.Menu:
                    PostEvent("Stop_Menu");
                    break;
                case Music.Combat:
                case Music.Idle:
                    // Unlike the regular player, a victory neither stops nor pauses the playlist,
                    // which is why returning from victory further down does not post a play event.
                    if (!interactiveMusic.Contains(music) && music != Music.Combat_Victory)
                    {
                        PostEvent("Stop_Interactive_Music");    
                    }
                    break;
                case Music.LastMoments:
                case Music.LastBoss:
                    if (!interactiveBossMusic.Contains(music))
                    {
                        PostEvent("Stop_Last_Moments_Music");
                    }
                    break;
                case Music.None:
                case Music.Combat_Victory:
                case Music.Combat_Loss:
                    break;
            }
            
            // Play new music event
            switch (music)
            {
                case Music.Credits:
                    setInteractiveState(music);
                    PostEvent("Play_Dance_of_the_Dredged");
                    break;
                case Music.LastMoments:
                case Music.LastBoss:
                    if (interactiveBossMusic.Contains(currentlyPlaying))
                    {
                        setInteractiveState(Music.Idle); // Interactive mode expects combat music after last boss music, but will settle into idle on its own
                    } else {
                        logger.Info("Playing Last_Moments_Music");
                        PostEvent("Play_Last_Moments_Music");    
                    }
                    break;
                case Music.Combat:
                case Music.Idle:
                    // This leads to chill music in combat as well
                    logger.Debug("Playing " + interactivePlaylistName + " interactive playlist");
                    if (currentlyPlaying == Music.Combat_Victory)
                    {
                        // The playlist kept running through the victory, so only the state is
                        // reset rather than posting Play_ again.
                        setInteractiveState(Music.Idle);
                    }
                    else
                    {
                        PostEvent("Play_" + interactivePlaylistName);
                    }
                    // NOTE: Do not post stop events for Combat_Victory as they are always played once per map point anyway
                    break;
                
                case Music.Intro:
                    break;
                case Music.Menu:
                    break;
                case Music.Combat_Victory:
                case Music.Combat_Loss:
                    break;
            }
            // Also recorded when an early return above did not happen, so Combat_Victory becomes
            // currentlyPlaying even though it started nothing.
            currentlyPlaying = music;
        }
    }

    private void Start()
    {
        logger.Info("Subscribing to NavigationManager.OnSceneTransition");
        // Sets the default Map state before any scene transition arrives.
        AkSoundEngine.SetState("Music", "Map");
        NavigationManager.instance.OnSceneTransition += onSceneTransition;
    }

    
    /// <summary>
    /// Order matters: the playlist name is chosen first because the new player copies it; StopAll
    /// runs on the outgoing player so nothing keeps playing under the new one. The new player
    /// starts at None, so the next Combat or Idle posts a fresh play event, for example
    /// Play_Tutorial_Music when playTutorial is true.
    /// </summary>
    public void newGameStarted(bool playTutorial=false, bool chillMode=false)
    {
        tutorialPlaylist = playTutorial;
        logger.Info($"New game started with tutorial={playTutorial}");

        if (tutorialPlaylist)
        {
            interactivePlaylistName = "Tutorial_Music";
        }
        else
        {
            interactivePlaylistName = "Gameplay_Music";
        }
        
        Player.StopAll();
        if (chillMode)
        {
            logger.Info("Chill Mode!");
            Player = new ChillPlayer(gameObject, logger, interactivePlaylistName);
        }
        else
        {
            logger.Info("Regular Mode");
            Player = new RegularPlayer(gameObject, logger, interactivePlaylistName);    
        }
        Player.setInteractiveState(Music.Idle);
    }
    
    public void onSceneTransition(object sender, SceneLoadedEventArgs sceneLoadedEventArgs)
    {
        var previousScene = sceneLoadedEventArgs.PreviousScene;
        var loadedScene = sceneLoadedEventArgs.LoadedScene;
        logger.Debug($"Scene transitioned from {previousScene} to {loadedScene}");
        // Sound effects from the previous scene are stopped before the new scene's music is
        // chosen.
        SoundEffectManager.instance.stopAll();
        switch (loadedScene)
        {
            case NavigationManager.SceneEnums.Intro:
                Play(Music.Intro);
                break;
            case NavigationManager.SceneEnums.Outro:
                Play(Music.Outro);
                break;
            case NavigationManager.SceneEnums.MenuScreen:
                Play(Music.Menu);
                break;
            case NavigationManager.SceneEnums.Battle:
            case NavigationManager.SceneEnums.BossReveal:
                // Both battle scenes share one choice, driven by the flag that LoadData set from
                // the saved map point.
                if (isLastBoss)
                {
                    Play(Music.LastBoss);
                }
                else
                {
                    Play(Music.Combat);    
                }
                break;
            case NavigationManager.SceneEnums.TollScreen:
                SoundEffectManager.instance.greedDeityAmbience();
                Play(Music.Idle);
                break;
            case NavigationManager.SceneEnums.RandomEncounter:
            case NavigationManager.SceneEnums.CardStore:
            case NavigationManager.SceneEnums.ShipStore:
            case NavigationManager.SceneEnums.ResearchCenter:
            case NavigationManager.SceneEnums.WormholeChoices:
            case NavigationManager.SceneEnums.ActScreen:
            case NavigationManager.SceneEnums.Codex:
                Play(Music.Idle);
                break;
            case NavigationManager.SceneEnums.Dialogue:
                Play(Music.LastMoments);
                break;
            case NavigationManager.SceneEnums.AbyssChilling:
                Play(Music.AbyssChilling);
                break;
            case NavigationManager.SceneEnums.RunUnlocks:
                // Victory music plays here only after the Outro or Credits; arriving from any
                // other scene leaves the current music untouched.
                if (previousScene == NavigationManager.SceneEnums.Outro || previousScene == NavigationManager.SceneEnums.Credits)
                {
                    Play(Music.Combat_Victory);
                }
                break;
            case NavigationManager.SceneEnums.Credits:
                Play(Music.Credits);
                break;
            default:
                // An unlisted scene changes nothing, so whatever was playing keeps playing.
                logger.Warn($"Transitioned into unknown scene: {loadedScene}.");
                break;
        }
    }
    
    /// <summary>
    /// Entry point for all music changes; the active player decides which events this request
    /// posts.
    /// </summary>
    public void Play(Music music) {
        if (Player == null)
        {
            logger.Error("No music player defined");
            return;
        }
        Player.Play(music);
    }
    
    void Update()
    {
    }

    /// <summary>
    /// isLastBoss becomes true only when act is 4 and the current map point is a Boss point. For
    /// example, act 4 with a Boss point sets it; act 3 with a Boss point, or missing sectorData,
    /// clears it.
    /// </summary>
    public void LoadData(GameData data)
    {
        logger.Debug("Loading state for MusicManager");

        if (data.sectorData != null)
        {
            var mapPointType = data.sectorData.mapPointType;

            if (data.act == 4 && mapPointType == WarmholeManager.MapPointType.Boss)
            {
                isLastBoss = true;
                return;
            }
        }

        isLastBoss = false;
    }

    /// <summary>
    /// Nothing is saved because isLastBoss is derived from other saved data on every load.
    /// </summary>
    public void SaveData(GameData data)
    {
    }

    public int LoadPriority()
    {
        return 0;
    }
}
