// Stand-in for the Wwise sound engine's Unity API (AkSoundEngine, AK.Wwise, AkInitializer): no sound; events get increasing
// playing ids, states and RTPC values are kept (per name, globally and per game object) and read back; an event posted with
// an end-of-event callback ends after its sound's length (as the soundbanks give it), and its callback is called then.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public enum AKRESULT { AK_NotImplemented = 0, AK_Success = 1, AK_Fail = 2 }

public enum AkCallbackType : uint {
    AK_EndOfEvent = 0x1,
    AK_EndOfDynamicSequenceItem = 0x2,
    AK_Marker = 0x4,
    AK_Duration = 0x8,
    AK_MusicSyncBeat = 0x100,
    AK_MusicSyncBar = 0x200,
    AK_MusicSyncEntry = 0x400,
    AK_MusicSyncExit = 0x800
}

public enum AkRTPCValue_type { RTPCValue_Default = 0, RTPCValue_Global = 1, RTPCValue_GameObject = 2, RTPCValue_PlayingID = 3, RTPCValue_Unavailable = 4 }

public class AkCallbackInfo {
    public object pCookie;
    public ulong gameObjID;
}

public class AkEventCallbackInfo : AkCallbackInfo {
    public uint playingID;
    public uint eventID;
}

public static class AkCallbackManager {
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);

    internal static readonly Dictionary<uint, (EventCallback callback, object cookie, uint flags, uint eventId, ulong gameObj, float end)> pending =
        new Dictionary<uint, (EventCallback, object, uint, uint, ulong, float)>();

    public static void RemoveEventCallback(uint in_playingID) => pending.Remove(in_playingID);

    // Calls the end-of-event callbacks of the events whose sound has ended (the integration calls it once a frame).
    public static void PostCallbacks() {
        foreach (var id in new List<uint>(pending.Keys)) {
            if (!pending.TryGetValue(id, out var p) || p.end > Time.unscaledTime) continue;
            pending.Remove(id);
            if ((p.flags & (uint)AkCallbackType.AK_EndOfEvent) == 0) continue;
            p.callback(p.cookie, AkCallbackType.AK_EndOfEvent, new AkEventCallbackInfo { pCookie = p.cookie, gameObjID = p.gameObj, playingID = id, eventID = p.eventId });
        }
    }
}

public static class AkSoundEngine {
    public const ulong AK_INVALID_GAME_OBJECT = ulong.MaxValue;

    private static uint lastPlayingId;
    private static ulong lastGameObjectId;
    private static readonly ConditionalWeakTable<GameObject, object> gameObjectIds = new ConditionalWeakTable<GameObject, object>();
    private static readonly Dictionary<(string, ulong), float> rtpcValues = new Dictionary<(string, ulong), float>();

    // The length in seconds of each event's sound, as the soundbanks give it (an event without one never ends by itself).
    public static readonly Dictionary<string, float> EventLengths = new Dictionary<string, float>();

    // The current state of each state group, as set by code.
    public static readonly Dictionary<string, string> States = new Dictionary<string, string>();

    public static uint GetIDFromString(string name) {
        uint hash = 2166136261;
        foreach (char ch in (name ?? "").ToLowerInvariant()) {
            hash *= 16777619;
            hash ^= (byte)ch;
        }
        return hash;
    }

    public static ulong GetAkGameObjectID(GameObject gameObject) {
        if (gameObject is null) return AK_INVALID_GAME_OBJECT;
        return (ulong)gameObjectIds.GetValue(gameObject, _ => ++lastGameObjectId);
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) =>
        PostEvent(in_pszEventName, GetAkGameObjectID(in_gameObjectID), 0, null, null);

    public static uint PostEvent(string in_pszEventName, ulong in_gameObjectID, uint in_uFlags,
                                 AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie) {
        uint playingId = ++lastPlayingId;
        if (in_pfnCallback != null)
            AkCallbackManager.pending[playingId] = (in_pfnCallback, in_pCookie, in_uFlags, GetIDFromString(in_pszEventName), in_gameObjectID,
                EventLengths.TryGetValue(in_pszEventName, out var length) ? Time.unscaledTime + length : float.PositiveInfinity);
        return playingId;
    }

    public static AKRESULT SetState(string in_pszStateGroup, string in_pszState) {
        States[in_pszStateGroup] = in_pszState;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value) {
        rtpcValues[(in_pszRtpcName, AK_INVALID_GAME_OBJECT)] = in_value;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID) {
        rtpcValues[(in_pszRtpcName, GetAkGameObjectID(in_gameObjectID))] = in_value;
        return AKRESULT.AK_Success;
    }

    // Reads the game object's own value, else the global one, else 0 (the project default is not known here).
    public static AKRESULT GetRTPCValue(string in_pszRtpcName, GameObject in_gameObjectID, uint in_playingID,
                                        out float out_rValue, ref int io_rValueType) {
        if (in_gameObjectID is not null && rtpcValues.TryGetValue((in_pszRtpcName, GetAkGameObjectID(in_gameObjectID)), out out_rValue)) {
            io_rValueType = (int)AkRTPCValue_type.RTPCValue_GameObject;
        } else if (rtpcValues.TryGetValue((in_pszRtpcName, AK_INVALID_GAME_OBJECT), out out_rValue)) {
            io_rValueType = (int)AkRTPCValue_type.RTPCValue_Global;
        } else {
            out_rValue = 0f;
            io_rValueType = (int)AkRTPCValue_type.RTPCValue_Default;
        }
        return AKRESULT.AK_Success;
    }
}

// The sound engine's object kept across scenes: it posts the callbacks each frame, and ends the engine's events with it.
public class AkInitializer : MonoBehaviour {
    void Awake() => DontDestroyOnLoad(gameObject);
    void LateUpdate() => AkCallbackManager.PostCallbacks();
    void OnDestroy() => AkCallbackManager.pending.Clear();
}

namespace AK.Wwise {
    [System.Serializable]
    public class Event {
        public string Name { get; set; } = "";
        public uint Id => AkSoundEngine.GetIDFromString(Name);

        public uint Post(GameObject gameObject) => AkSoundEngine.PostEvent(Name, gameObject);
    }
}
