/*
 * While this panel is enabled the menu is hidden; closePanel hides the panel and shows the menu
 * again.
 */
using UnityEngine;

public class FactionViewController1 : MonoBehaviour
{
    public GameObject menu;

    void Start()
    {
        
    }

    public void OnEnable()
    {
        menu.SetActive(false);
    }

    public void closePanel()
    {
        gameObject.SetActive(false);
        menu.SetActive(true);
    }
}
