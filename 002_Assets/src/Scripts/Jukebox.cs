/*
 * Plays background music through Wwise as an endless, shuffled chain of tracks kept by one
 * persistent instance. Awake claims the static instance and completes the track list. Play picks a
 * track with pickItem, and playWithCallback posts its Play_ event with an end-of-event callback.
 * That callback picks the following track and posts it in turn, so playback continues until Stop,
 * Next, Prev or Shuffle removes the registered callbacks. The shuffled playlist and current index
 * are shared by pickItem, currentSong and stopCurrentlyPlaying. Play_ and Stop_ events both go to
 * SoundEffectManager.instance's game object, so that instance must exist before playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine;

///<summary>
///Controls music playback as a shuffled, repeating playlist
///</summary>
public class JukeBox : MonoBehaviour
{
    /// <summary>
    /// Raised after each Play_ event is posted, including tracks started from the end-of-event
    /// callback.
    /// </summary>
    public EventHandler OnSongPlay;

    private CLogger logger;

    /// <summary>
    /// Set by the first JukeBox to run Awake; later copies destroy themselves.
    /// </summary>
    public static JukeBox instance { get; private set; }

    // Start is called before the first frame update
    void Start()
    {

    }

    protected virtual void Awake()
    {
        // The logger is fetched before the duplicate check so that a duplicate can log before it
        // is destroyed.
        logger = CLogManager.Instance.GetLogger(this);
        // If there is an instance, and it's not me, delete myself.
        if (instance != null)
        {
            logger.Info("[Jukebox] Found more than one Sound Effect Manager in the scene. Destroying the newest one.");
            Destroy(gameObject);
            // Returning here skips the track additions below, so only the surviving instance
            // extends its playlistTemplate.
            return;
        }
        else
        {
            instance = this;
            // Keeps the music object across scene loads so the playlist and callbacks survive
            // scene changes.
            DontDestroyOnLoad(gameObject);
        }

        // These are appended after the four initializer tracks, giving seven entries before the
        // first shuffle.
        playlistTemplate.Add(new TrackMetadata
        {
            WWiseName = "Nebulas",
            Name = "Her Majesty of Madness",
            Description = "Crown jewels of the timeless despot",
            Length = 594,
            IsEnabled = true
        });
        playlistTemplate.Add(new TrackMetadata
        {
            WWiseName = "Dance_of_the_Dredged",
            Name = "Dance of the Dredged",
            Description = "For those who are lost in endless space have no rest",
            Length = 586,
            IsEnabled = true
        });
        playlistTemplate.Add(new TrackMetadata
        {
            WWiseName = "Horror_in_the_Detail",
            Name = "Horror in the Detail",
            Description = "Just when you had a feeling that everything will be okay",
            Length = 542,
            IsEnabled = true
        });
    }

    /// <summary>
    /// Describes one track; WWiseName supplies the suffix of the Play_ and Stop_ event names.
    /// </summary>
    public class TrackMetadata
    {
        public string WWiseName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public uint Length { get; set; }
        public bool IsEnabled { get; set; }
    }
    private IList<TrackMetadata> playlistTemplate = new List<TrackMetadata>
    {
        new TrackMetadata
        {
            WWiseName = "Drones",
            Name = "Drones",
            Description = "They work in the space between the atoms",
            Length = 620,
            IsEnabled = true
        },
        new TrackMetadata
        {
            WWiseName = "Nameless",
            Name = "Nameless Nonetheless",
            Description = "You know who he is, but his name escapes your consciousness",
            Length = 527,
            IsEnabled = true
        },
        new TrackMetadata
        {
            WWiseName = "The_Only_Thing_I_Know",
            Name = "The Only Thing I know",
            Description = "Though knowledge is such a mortal concept",
            Length = 616,
            IsEnabled = true
        },
        new TrackMetadata
        {
            WWiseName = "Weapons_of_Mass",
            Name = "Weapons of Mass",
            Description = "The forces of entropy unchained",
            Length = 717,
            IsEnabled = true
        }
    };
    private void createAndShuffle()
    {
        currentPlaylist = playlistTemplate;
        // OrderBy on a fresh Guid per item gives a random order, and ToList builds a new list, so
        // playlistTemplate keeps its own order.
        currentPlaylist = currentPlaylist.OrderBy(x => Guid.NewGuid()).ToList();
    }

    /// <summary>
    /// Returns the next track. Generates a new shuffled playlist when the end of the current one is reached
    /// </summary>
    private TrackMetadata pickItem(bool forward = true)
    {
        // An empty playlist, as at startup or after Shuffle, triggers a fresh shuffle.
        if (currentPlaylist.Count() == 0)
        {
            createAndShuffle();
        }
        // -1 means nothing has been picked yet, so the first pick takes index 0 whichever
        // direction was asked for.
        if (current == -1)
            current = 0;
        else if (forward)
            current++;
        else
            current--;
        //because C# modulo doesn't quite do negative numbers
        current = (current + currentPlaylist.Count()) % currentPlaylist.Count();
        // Adding Count before the modulo wraps a step back from 0: with seven tracks, -1 becomes
        // 6, and a step forward from 6 gives 0. The same shuffled order then repeats without
        // reshuffling.
        return currentPlaylist.ElementAt(current);
    }

    /// <summary>
    /// Playing IDs returned by PostEvent whose end-of-event callbacks are still registered.
    /// </summary>
    private IDictionary<uint, bool> playingEvents = new Dictionary<uint, bool>();

    private IEnumerable<TrackMetadata> currentPlaylist = new TrackMetadata[0];
    /// <summary>
    /// Index into currentPlaylist, or -1 before any track has been picked.
    /// </summary>
    private int current = -1;
 
    public TrackMetadata currentSong() {
        // Returns null until the first pick, and again after Shuffle resets the index.
        if (current == -1) return null;
        return currentPlaylist.ElementAt(current);
    }

    private void stopCurrentlyPlaying()
    {
        var currentTrack = currentSong();
        if (currentTrack == null)
        {
            logger.Info("[Jukebox] Nothing to stop");
            return;
        }
        logger.Info("[Jukebox] Posting Stop_" + currentTrack.Name + " event");
        // Posts the Stop_ event on the same object that Play_ events use, so that it reaches the
        // playing track.
        AkSoundEngine.PostEvent("Stop_" + currentTrack.WWiseName, SoundEffectManager.instance.gameObject);
    }
    private void killCallbacks()
    {
        // Unregisters each recorded callback so that the end of a stopped track does not chain
        // into eventCallback.
        foreach (uint playingId in playingEvents.Keys)
        {
            AkCallbackManager.RemoveEventCallback(playingId);
        }
    }

    private void setInteractiveState(string state)
    {
        logger.Info("[Jukebox] Setting music state to " + state);
        // Sets the Wwise state group Music; Idle passes Map and Combat passes Combat.
        AkSoundEngine.SetState("Music", state);
    }

    public void Next()
    {
        killCallbacks();
        stopCurrentlyPlaying();
        Play();
    }

    public void Prev()
    {
        killCallbacks();
        stopCurrentlyPlaying();
        Play(false);
    }

    public void Shuffle()
    {
        killCallbacks();
        stopCurrentlyPlaying();
        currentPlaylist = new List<TrackMetadata>();
        // With the playlist emptied and the index reset, pickItem reshuffles and starts from index
        // 0.
        current = -1;
        Play();
    }

    public void Idle()
    {
        setInteractiveState("Map");
    }

    public void Combat()
    {
        setInteractiveState("Combat");
    }

    public void Play(bool forward = true)
    {
        var firstTrack = pickItem(forward);
        logger.Info(String.Format("[Jukebox] Initially starting playlist from playing {0}", firstTrack));
        playWithCallback(firstTrack);
    }

    ///<summary>
    /// Stops playing currently playing track
    ///</summary>
    ///
    public void Stop()
    {
        killCallbacks();
        stopCurrentlyPlaying();
    }

    ///<summary>
    /// recursively calls itself to pick the next track and play the next track
    ///</summary>
    private void playWithCallback(TrackMetadata track)
    {
        logger.Info("[Jukebox] Posting Play_" + track.WWiseName + " event");
        // Requests an AK_EndOfEvent callback so that eventCallback runs when this track finishes.
        uint result = AkSoundEngine.PostEvent("Play_" + track.WWiseName, AkSoundEngine.GetAkGameObjectID(owner()), (uint)AkCallbackType.AK_EndOfEvent, eventCallback, null);
        // Dictionary.Add throws if the same ID is already a key.
        playingEvents.Add(result, true);
        OnSongPlay?.Invoke(this, EventArgs.Empty);
    }

    private GameObject owner() {
        return SoundEffectManager.instance.gameObject;
    }

    private void eventCallback(System.Object in_cookie, AkCallbackType callbackType, AkCallbackInfo callbackInfo)
    {
        var track = pickItem();
        // The cast assumes the callback info is event info, which matches the AK_EndOfEvent type
        // requested above.
        var info = (AkEventCallbackInfo)callbackInfo;
        playingEvents.Remove(info.eventID);
        // Starts the next track, which registers another callback and continues the chain.
        playWithCallback(track);
    }
}
