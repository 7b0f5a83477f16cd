/*
 * Drives one difficulty-modifier toggle. When enabled, it reads Dialogue System Lua variables to
 * decide whether the modifier is unlocked, then shows or hides its label, XP bonus text and help
 * marker. Changing the toggle restyles the label and reports to the selection manager, which
 * either recalculates insight or handles the easy-mode option. Selecting the toggle through the
 * EventSystem shows the help message box.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DifficultyToggle : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    
    public Toggle toggle;
    public DifficultyModSelectionManager dManager;
    public QuestionMark qm;
    public int unlockLevel;
    public string modName;
    
    public float insightBonus = .06f;
    public TextMeshPro percentageText;

    public TextMeshProUGUI label;

    public bool easymode;


    public string variableName;

    public Image background;

    private void Awake()
    {
        // Copies the material so the shader keywords enabled below change only this toggle's
        // background, not every image sharing the asset.
        background.material = new Material(background.material);
    }
    void Start()
    {
        
      
        
    }

    private void OnEnable()
    {
        enableIfApplicable();
        
        
    }

    public void enableIfApplicable()
    {
        // Unlocked when account_level reaches unlockLevel or unlock_all is set. For example,
        // unlockLevel 3 with account_level 2 stays locked unless unlock_all is true.
        if(DialogueLua.GetVariable("account_level").asInt >= unlockLevel || DialogueLua.GetVariable("unlock_all").asBool)
        {
            this.toggle.interactable = true;
            this.qm.enabled = true;
            // Starts dimmed at 0.3 alpha; toggleChanged raises it to full alpha while the toggle
            // is on.
            this.label.color = new Color(1, 1, 1, 0.3f);
            this.label.gameObject.SetActive(true);
            // With the default insightBonus of 0.06 this reads "+6% XP".
            this.percentageText.text = "+" + (insightBonus*100).ToString() + "% XP";

            // Easy mode gets no outline effects. Otherwise the inner outline shows when this
            // modifier's own variable is set, and all_depth_beaten adds the base effect as well.
            if(!easymode)
            {
                if (DialogueLua.GetVariable(variableName, false)) 
                {
                    background.materialForRendering.EnableKeyword("INNEROUTLINE_ON");
                }

                if (DialogueLua.GetVariable("all_depth_beaten", false))
                {
                    background.materialForRendering.EnableKeyword("INNEROUTLINE_ON");
                    background.materialForRendering.EnableKeyword("OUTBASE_ON");
                }
            }


            

        } else
        {
            this.toggle.interactable = false;
            this.qm.enabled = false;
            this.label.gameObject.SetActive(false);
        }
    }

    public void disableToggle()
    {
        this.toggle.isOn = false;
        this.toggle.interactable = false;
        this.qm.enabled = false;
        this.label.gameObject.SetActive(false);

    }

    public void toggleChanged()
    {
        
        if(this.toggle.isOn)
        {
            this.label.color = new Color(1, 1, 1, 1);
        } else
        {
            this.label.color = new Color(1, 1, 1, 0.3f);
        }

        if (!easymode)
        {
            this.dManager.updateInsight();
        } else
        {
            this.dManager.easyModeClicked();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnSelect(BaseEventData eventData)
    {
        qm.messageBox.SetActive(true);

    }

    public void OnDeselect(BaseEventData eventData)
    {
        qm.messageBox.SetActive(false);

    }
}
