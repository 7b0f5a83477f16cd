/*
 * Handles the demo end screen. Once the save system has applied its data, it reads demo run
 * counters from Dialogue System Lua variables. It then either unlocks a character after a
 * one-second delay or shows how many runs are still needed. The public methods open external pages
 * held in the static constants, choose QQ_SERVER or DISCORD_SERVER by locale, and return to the
 * main menu.
 */
using System.Collections;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.SocialPlatforms;


public class DemoManager : MonoBehaviour
{
    public GameObject wishListButton;
    public GameObject siloPortrait;

    public static string STEAM_PAGE =
        "steam://openurl/https://store.example/app/0000000/game/";
    public static string DISCORD_SERVER =
        "https://chat.example/invite";

    public static string QQ_SERVER = "https://groups.example/invite";

    public static string FEEDBACK_FORM =
        "https://forms.example/feedback";
    public TextMeshPro runUnlocksText;

    void Start()
    {
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
    }

    private void SaveSystemOnsaveDataApplied()
    {
        // Unsubscribes first, so the counters are read only on the first save-data application
        // after Start.
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        
        int requiredRuns = 3;
        int runsDone = DialogueLua.GetVariable("demo_run_number").asInt;
        // With requiredRuns 3, two runs done leaves remaining at 1; five runs done gives -2, which
        // also counts as fulfilled.
        int remaining = requiredRuns - runsDone;
        int victories = DialogueLua.GetVariable("demo_run_won_number").asInt;
        
        // A single victory unlocks regardless of how many runs are done.
        if (remaining <= 0 || victories >= 1)
        {
            // All requirements are fulfilled, character is unlocked
            StartCoroutine(unlockSeq());
            runUnlocksText.text = LocalHelper.GetLocalizedTextInTable("unlocked", "demoscreen_local");

        }
        else
        {
            var status = " </b></pulsegreen>";
            // The appended suffix differs only when exactly one run remains.
            if (remaining == 1)
            {
                status = " </b></pulsered>";
            }
        
            // Not all requirements are fulfilled
             runUnlocksText.text = LocalHelper.GetLocalizedTextInTable("Characterunlockcounter", "demoscreen_local") + remaining.ToString() + status;

        }
    }


    IEnumerator unlockSeq()
    {
        // The text changes at once, but silo_unlocked is set only one second later.
        yield return new WaitForSeconds(1);
        DialogueLua.SetVariable("silo_unlocked", true);

    }

    public void WishList()
    {
        Application.OpenURL(STEAM_PAGE);
    }

    public void GiveFeedback()
    {
        Application.OpenURL(FEEDBACK_FORM);
    }

    public void Discord()
    { 
        var currentLocale = LocalizationSettings.SelectedLocale;
        var localesProvider = LocalizationSettings.AvailableLocales;
        
        // Compares the selected locale with those registered under the codes zh-Hans and zh-Hant;
        // any other locale falls through to DISCORD_SERVER.
        if (currentLocale == localesProvider.GetLocale("zh-Hans") || currentLocale == localesProvider.GetLocale("zh-Hant") )
        {
            Application.OpenURL(QQ_SERVER);
            return;
        }
        Application.OpenURL(DISCORD_SERVER);
    }

    public void MainMenu()
    {
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen, measureTimePlayed: true);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
