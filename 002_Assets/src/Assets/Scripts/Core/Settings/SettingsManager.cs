using GalvoLia.CLog.Core;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

// The player's settings, kept in PlayerPrefs: language ("LanguagePref", a locale code), fast animations,
// CRT effect, pixel font, and the "unlock all" switch of the codex (the Dialogue variable "unlock_all").
public class SettingsManager : MonoBehaviour
{
    public static SettingsManager instance { get; private set; }

    private CLogger logger;

    protected virtual void Awake()
    {
        logger = CLogManager.Instance.GetLogger(this);
        if (instance != null)
        {
            logger.Info("Found more than one Settings Manager in the scene. Destroying the newest one.");
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public bool isFastAnimEnabled()
    {
        return PlayerPrefs.GetInt("FastAnim", 0) == 1;
    }

    public void setFastAnim(bool enabled)
    {
        PlayerPrefs.SetInt("FastAnim", enabled ? 1 : 0);
    }

    public bool isCrtEnabled()
    {
        return PlayerPrefs.GetInt("CrtEffect", 1) == 1;
    }

    // the scene's CRT volume follows at once (CRTEffectController reads the setting when a scene starts)
    public void setCrt(bool enabled)
    {
        PlayerPrefs.SetInt("CrtEffect", enabled ? 1 : 0);
        var crt = ReferenceManager.instance.crtEffectController;
        if (crt != null)
        {
            crt.volume.enabled = enabled;
        }
    }

    // languages other than English always use the plain font (SettingsLanguageDisableFontSwitch)
    public bool isPixelFontEnabled()
    {
        if (PlayerPrefs.GetString("LanguagePref", "en") != "en")
        {
            return false;
        }
        return PlayerPrefs.GetInt("PixelFont", 1) == 1;
    }

    public void setPixelFont(bool enabled)
    {
        PlayerPrefs.SetInt("PixelFont", enabled ? 1 : 0);
    }

    public void setLanguage(string localeCode)
    {
        PlayerPrefs.SetString("LanguagePref", localeCode);
        UpdateLanguageSetting();
    }

    // selects the saved language, if that locale is available; with none saved yet, keeps the selected one's
    public void UpdateLanguageSetting()
    {
        string code = PlayerPrefs.GetString("LanguagePref", "");
        if (string.IsNullOrEmpty(code))
        {
            PlayerPrefs.SetString("LanguagePref", LocalizationSettings.SelectedLocale.Identifier.Code);
            return;
        }
        Locale locale = LocalizationSettings.AvailableLocales.GetLocale(code);
        if (locale != null)
        {
            LocalizationSettings.SelectedLocale = locale;
        }
    }

    // shows the current "unlock all" state on the codex toggle, when that toggle is on screen
    public void updateUnlockAll()
    {
        var toggleObject = ReferenceManager.instance.UnlockAllToggle;
        if (toggleObject == null)
        {
            return;
        }
        Toggle toggle = toggleObject.GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.isOn = DialogueLua.GetVariable("unlock_all").asBool;
        }
    }

    // saved in the Save System's slot (each scene load reads it again); switched with a run in progress, the unlock-all panel asks whether to abandon the run (its cancel switches it back)
    public void setUnlockAll(bool unlockAll)
    {
        if (unlockAll == DialogueLua.GetVariable("unlock_all").asBool)
        {
            return;
        }
        DialogueLua.SetVariable("unlock_all", unlockAll);
        PixelCrushers.SaveSystem.SaveToSlot(1);
        updateUnlockAll();
        GameObject abandonPanel = ReferenceManager.instance.UnlockAllAbandonPanel;
        MenuManager menu = ReferenceManager.instance.menuManager;
        if (abandonPanel != null && menu != null && menu.gameInProgress)
        {
            abandonPanel.GetComponent<UnlockAllAbandonPanel>().panel.SetActive(true);
        }
    }
}
