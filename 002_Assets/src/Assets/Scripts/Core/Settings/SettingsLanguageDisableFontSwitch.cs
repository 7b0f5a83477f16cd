/*
 * Keeps the attached Toggle in step with the "LanguagePref" player preference, at start and on
 * every frame. Any value other than "en", including a missing preference (read as ""), forces the
 * toggle on and locks it. With "en" the toggle is only made interactable again and its value is
 * left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsLanguageDisableFontSwitch : MonoBehaviour
{

    public Toggle toggle;

    // Start is called before the first frame update
    void Start()
    {
        toggle = GetComponent<Toggle>();
        if(PlayerPrefs.GetString("LanguagePref", "") != "en")
        {
            toggle.isOn = true;
            toggle.interactable = false;
            return;
        }
        toggle.interactable = true;
    }

    void Update()
    {
        if (PlayerPrefs.GetString("LanguagePref", "") != "en")
        {
            toggle.isOn = true;
            toggle.interactable = false;
            return;
        }
        toggle.interactable = true;
    }
}
