using UnityEngine;
using TMPro;

public class SettingsLanguageDisable : MonoBehaviour
{

    public TMP_Dropdown dropdown;

    // Start is called before the first frame update
    void Start()
    {
        // The language dropdown is enabled only on the menu screen and disabled in every other
        // scene.
        if(NavigationManager.instance.currentScene == NavigationManager.SceneEnums.MenuScreen)
        {
            dropdown.enabled = true;
            return;
        }
        dropdown.enabled = false;
    }
}
