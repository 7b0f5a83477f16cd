/*
 * Fills the codex menu from Dialogue System Lua variables whenever save data is applied. The
 * account level is shown as two-digit text, or replaced by a max-level marker at 40. The outro
 * button is unlocked once the act 4 variable reaches 1. The other methods load the menu, intro or
 * outro scenes. Start subscribes to the static save event and OnDestroy unsubscribes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers;
using PixelCrushers.DialogueSystem;

public class MenuCodexController : MonoBehaviour
{
    public TextMeshProUGUI levelText;
    public GameObject maxLevel;
    public Button outroButton;
    // Start is called before the first frame update
    void Start()
    {
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
    }

    private void SaveSystemOnsaveDataApplied()
    {
        int level = DialogueLua.GetVariable("account_level", 0);
        // Only exactly 40 shows the marker; any other level is printed padded, so 7 shows as "07".
        if (level == 40)
        {
            maxLevel.SetActive(true);
            levelText.gameObject.SetActive(false);
        }
        else
        {
            levelText.text = level.ToString("D2");
        }

        if (DialogueLua.GetVariable("severed_act4_defeated").asInt >= 1)
        {
            outroButton.interactable = true;
        }
        else
        {
            outroButton.interactable = false;
        }
    }

    public void exitCodex()
    {

        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen);
    }

    public void OnDestroy()
    {
        // Removing the handler keeps the static event from calling into this object after it is
        // destroyed.
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
    }

    public void playIntro()
    {
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.Intro);
    }

    public void playOutro()
    {
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.Outro);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
