/*
 * Shows the assigned message box while the pointer is over this UI element and hides it again when
 * the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class QuestionMark : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public GameObject messageBox;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        messageBox.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        messageBox.SetActive(false);
    }
}
