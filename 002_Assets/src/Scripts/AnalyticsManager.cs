/*
 * Keeps one persistent analytics object across scenes and writes opted-in events to the log as
 * single lines. Awake makes the first instance the static one and destroys later copies.
 * Initialize reads the stored opt-in once, setCollectDataOptIn changes and stores it, and logEvent
 * checks it before building a line. Every entry point fetches the logger if it is still missing,
 * so calls made before Awake still have one.
 */
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using UnityEngine;

// Game analytics. Nothing is sent anywhere: the events are written to the log (CLog), and only when the
// player opted in (MenuPanel asks once and keeps the answer in PlayerPrefs "analytics_optin").
public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance { get; private set; }

    public bool initialized;
    public bool collectData;
    private CLogger logger;

    protected virtual void Awake()
    {
        logger = CLogManager.Instance.GetLogger(this);
        if (instance != null)
        {
            logger.Info("Found more than one Analytics Manager in the scene. Destroying the newest one.");
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void Initialize()
    {
        if (initialized)
        {
            return;
        }
        if (logger == null)
        {
            logger = CLogManager.Instance.GetLogger(this);
        }
        // The default -1 stands for no stored answer, so both "never asked" and "declined" (0)
        // leave collection off, and only a stored 1 turns it on.
        collectData = PlayerPrefs.GetInt("analytics_optin", -1) == 1;
        initialized = true;
        logger.Info("Analytics initialized, collecting data: " + collectData);
    }

    public void setCollectDataOptIn(bool optIn)
    {
        collectData = optIn;
        PlayerPrefs.SetInt("analytics_optin", optIn ? 1 : 0);
        // collectData is already set by now, and logEvent lets this event through either way, so
        // an opt-out is logged too.
        logEvent("analytics_optin", new Dictionary<string, object> { { "optIn", optIn } });
    }

    public void logEvent(string eventName, Dictionary<string, object> parameters = null)
    {
        if (!collectData && eventName != "analytics_optin")
        {
            return;
        }
        string line = "Analytics event " + eventName;
        if (parameters != null)
        {
            foreach (var p in parameters)
            {
                // Each pair is appended as key=value; opting in gives "Analytics event
                // analytics_optin optIn=True".
                line += " " + p.Key + "=" + p.Value;
            }
        }
        if (logger == null)
        {
            logger = CLogManager.Instance.GetLogger(this);
        }
        logger.Info(line);
    }
}
