using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The handlers are empty, but because they exist, clicks and hovers on this object stop here
/// instead of reaching a parent's handler.
/// </summary>
public class TabButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
