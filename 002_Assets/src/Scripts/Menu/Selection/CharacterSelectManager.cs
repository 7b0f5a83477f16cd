/*
 * Drives the character selection screen. OnEnable hides the main menu buttons, hooks the left and
 * right input actions and rebuilds the list of buttons whose boolUnlock reports unlocked. Those
 * actions step an index through that list and press the matching button, while onButtonClicked
 * tracks the current selection. startRun runs only once: it resets run-wide dialogue variables and
 * applies the chosen difficulty mods, depth and insight bonus. It then resets achievement run
 * stats, calls the new-game routine for the selected character type and hides the screen.
 */
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class CharacterSelectManager : MonoBehaviour
{

    public GameObject menuButtons;

    public List<CharacterSelectButton> characterButtons;

    /// <summary>
    /// Rebuilt on every enable so buttons unlocked since the last visit are included; its count is
    /// cached in charactersSize.
    /// </summary>
    private List<CharacterSelectButton> characterButtonsUnlocked = new List<CharacterSelectButton>();


    public CharacterSelectButton selectedButton;
    private CLogger logger = null;

    public RunInitManager runInitManager;

    public MenuManager menuManager;

    public DifficultyModSelectionManager difficultyModSelectionManager;

    public DifficultyModManager difficultyManager;

    private bool runStarted = false;

    [SerializeField]
    private InputActionReference selectLeftAction;

    [SerializeField]
    private InputActionReference selectRightAction;
    // Start is called before the first frame update


    void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
    }

    private void OnDisable()
    {
        // Removes the handlers added in OnEnable, so repeated enable and disable cycles do not
        // stack duplicate subscriptions.
        selectLeftAction.action.performed -= selectLeftActionPerformed;
        selectRightAction.action.performed -= selectRightActionPerformed;
    }
    void OnEnable()
    {
        menuButtons.SetActive(false);
        selectLeftAction.action.performed += selectLeftActionPerformed;
        selectRightAction.action.performed += selectRightActionPerformed;
        selectLeftAction.action.Enable();
        selectRightAction.action.Enable();

        characterButtonsUnlocked = new List<CharacterSelectButton>();
        foreach(CharacterSelectButton character in characterButtons)
        {
            if (character.boolUnlock.IsUnlocked())
            {
                characterButtonsUnlocked.Add(character);
            }
        }

        charactersSize = characterButtonsUnlocked.Count;

        selectedButton.gameObject.GetComponent<Selectable>().Select();
        
    }
    
    /// <summary>
    /// Position in characterButtonsUnlocked; it is not reset on enable, so it keeps its last value
    /// between visits.
    /// </summary>
    int index = 0;
    int charactersSize;
    private void selectRightActionPerformed(UnityEngine.InputSystem.InputAction.CallbackContext obj)
    {
        // Wraps to the first button after the last: with three unlocked buttons, index 2 becomes
        // (2 + 1) % 3 = 0.
        index = (index + 1) % charactersSize;

            
        // Drives the button through its own pointer-down handler with no event data.
        characterButtonsUnlocked[index].OnPointerDown(null);
        
        return;
    }
    
    private void selectLeftActionPerformed(UnityEngine.InputSystem.InputAction.CallbackContext obj)
    {
        index--;
        // Wraps backwards: with three unlocked buttons, index 0 becomes 2.
        if (index < 0)
        {
            index = charactersSize - 1;
        }

        
        characterButtonsUnlocked[index].OnPointerDown(null);
        
        return;

    }

    public void onButtonClicked(CharacterSelectButton button)
    {
        if (selectedButton != null)
        {
            // The previous button clears its own selection state before the new one becomes
            // selectedButton.
            selectedButton.resetSelection();
        }
        selectedButton = button;
        selectedButton.gameObject.GetComponent<Selectable>().Select();
    }
    

    public void startRun()
    {

        // runStarted is only ever set to true here, so a second call on this instance, such as a
        // double press, does nothing.
        if (runStarted)
        {
            return;
        }

        runStarted = true;

        menuManager.newgameStarted();
        //reset global variables
        DialogueLua.SetVariable("first_ship_reward", false);
        DialogueLua.SetVariable("first_artifact_reward", false);
        DialogueLua.SetVariable("first_card_reward", false);

        // Each selected mod name is instantiated through DifficultyModManager.addMod, so the mods
        // exist before the character's new-game routine runs.
        foreach(string mod in difficultyModSelectionManager.getModNames())
        {
            difficultyManager.addMod(mod);
        }

        runInitManager.playerManager.depthsCurrentlyOn = difficultyModSelectionManager.getModeDepth();
        
        runInitManager.playerManager.insightBonus = difficultyModSelectionManager.getInsightBonus();
        
        ReferenceManager.instance.achievementManager.ResetRunStats();
        switch (selectedButton.characterType)
        {
            // Lucid maps to sargeNewGame; each other listed type calls the routine named after it.
            case PlayerManager.CharacterType.Lucid:
                runInitManager.sargeNewGame();
                break;
            case PlayerManager.CharacterType.Bound:
                runInitManager.boundNewGame();
                break;
            case PlayerManager.CharacterType.Echo:
                runInitManager.echoNewGame();
                break;
            case PlayerManager.CharacterType.Severed:
                runInitManager.severedNewGame();
                break;
            case PlayerManager.CharacterType.Silo:
                runInitManager.siloNewGame();
                break;
        }

        gameObject.SetActive(false);
    }

    public void exit()
    {
        gameObject.SetActive(false);
        menuButtons.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
