/*
 * Chooses which act's encounters are live. When save data loads, it activates the GameObject for
 * the saved act number and keeps that object's EncounterManager, which getCurrentEncounter later
 * asks for the current encounter. It registers itself in ReferenceManager while enabled and hides
 * both wave labels on Awake.
 */
using GalvoLia.CLog.Core;
using TbsFramework.Grid;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.SceneManagement;
using GalvoLia.Common.Patterns;


public class ActManager : MonoBehaviour, IDataPersistence
{
    public GameObject act1;
    public GameObject act2;
    public GameObject act3;
    public GameObject act4;
    public GameObject testActEncounter;
    public bool enableTestMode = false;
    public EncounterManager encounterManager;
    private int actNum;
    private CLogger logger;

    public TMPro.TextMeshPro waveCounterText;
    public TMPro.TextMeshPro firstWaveText;
    public TMPro.TextMeshPro lastWaveText;

    public GameManager gameManager;

    void Awake()
    {
        // The logger is created in Awake, so LoadData has to run after Awake to log its warning or
        // error.
        logger = Singleton<CLogManager>.Instance.GetLogger(this);
        firstWaveText.enabled = false;
        lastWaveText.enabled = false;
        // Forces test mode off regardless of the Inspector value. The test branch in LoadData runs
        // only if something sets the flag again after Awake.
        enableTestMode = false;
    }

    public void Start()
    {
    }

    public void OnEnable()
    {
        ReferenceManager.instance.actManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.actManager = null;
    }

    public EncounterScript getCurrentEncounter()
    {
        // Falls back to ReferenceManager's encounter manager when none was set, for example when
        // LoadData saw an act outside 1 to 4.
        if (encounterManager == null)
        {
            encounterManager = ReferenceManager.instance.encounterManager;
        }

        return encounterManager.currentEncounter;
    }

 

    public void LoadData(GameData data)
    {
        actNum = data.act;
        // Test mode ignores the saved act completely and skips the act objects.
        if (enableTestMode)
        {
            testActEncounter.SetActive(true);
            encounterManager = testActEncounter.GetComponent<EncounterManager>();
            logger.Warn("Overriding to TestEncounter");
            return;
        }

        if (actNum == 1)
        {
            act1.SetActive(true);
            encounterManager = act1.GetComponent<EncounterManager>();
        }
        else if (actNum == 2)
        {
            act2.SetActive(true);
            encounterManager = act2.GetComponent<EncounterManager>();
        }
        else if (actNum == 3)
        {
            act3.SetActive(true);
            encounterManager = act3.GetComponent<EncounterManager>();
        }
        else if (actNum == 4)
        {
            act4.SetActive(true);
            encounterManager = act4.GetComponent<EncounterManager>();
        }
        else
        {
            // No act object is activated, and encounterManager keeps whatever value it already
            // had.
            logger.Error("Oiiiiiiii! No encounters for this act " + actNum);
        }
    }

    /// <summary>
    /// The act number is only read, never written back to save data.
    /// </summary>
    public void SaveData(GameData data)
    {
    }

    public int LoadPriority()
    {
        return 0;
    }
}
