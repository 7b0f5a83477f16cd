/*
 * Fires the assigned Button's onClick listeners from code, as if the button had been clicked.
 */
using UnityEngine;
using UnityEngine.UI;


public class ClickOnButton : MonoBehaviour
{
    public Button button;

    public void click()
    {
        button.onClick.Invoke();
    }
}
