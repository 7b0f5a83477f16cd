/*
 * Tracks a set of difficulty toggles plus one easy-mode toggle, and reports the chosen mods, their
 * variable names and the summed XP bonus. Turning easy mode on disables the other toggles, and the
 * name queries then report easy mode alone instead of the individual toggles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Random = UnityEngine.Random;


public class DifficultyModSelectionManager : MonoBehaviour
{
    public DifficultyToggle easyMode;
    public TextMeshProUGUI text;
    public List<DifficultyToggle> toggles;
    public float insightBonus = 0;
    // Start is called before the first frame update
    void Start()
    {
    }
    public void updateInsight()
    {
        var insightOverflow = getInsightBonus();
        // The bonus is a fraction, so a summed 0.25 shows as "+25% XP"; a zero sum clears the
        // label instead.
        var percentBonus = insightOverflow * 100;
        if (percentBonus == 0)
        {
            text.text = "";
            return;
        }
        text.text = "+" + percentBonus + "% XP";
    }

    public void easyModeClicked()
    {
        if (easyMode.toggle.isOn)
        {
            foreach (var toggle in toggles)
            {
                toggle.disableToggle();
            }
        } else
        {
            foreach (var toggle in toggles)
            {
                toggle.enableIfApplicable();
            }
        }
    }

    public List<string> getModNames()
    {
        var modNames = new List<string>();
        // Easy mode shuts out the other mods: its name is returned alone even if other toggles are
        // still on.
        if (easyMode.toggle.isOn)
        {
            modNames.Add(easyMode.modName);
            return modNames;
        }
        foreach (var toggle in toggles)
        {
            if (toggle.toggle.isOn)
            {
                modNames.Add(toggle.modName);
            }
        }
        return modNames;
    }

    public List<string> getModeDepth()
    {
        if (easyMode.toggle.isOn)
        {
            // Returns a fixed identifier here, not a variableName taken from the easy-mode toggle.
            return new List<string> { "easy_mode" };
        }
        var variableNames = new List<string>();
        foreach (var toggle in toggles)
        {
            if (toggle.toggle.isOn)
            {
                variableNames.Add(toggle.variableName);
            }
        }
        return variableNames;
    }

    /// <summary>
    /// Sums insightBonus over every toggle that is on; the easy-mode toggle's state is not checked
    /// here.
    /// </summary>
    public float getInsightBonus()
    {
        var bonus = 0f;
        foreach (var toggle in toggles)
        {
            if (toggle.toggle.isOn)
            {
                bonus += toggle.insightBonus;
            }
        }
        return bonus;
    }

    // Update is called once per frame
    void Update()
    {

    }

}
