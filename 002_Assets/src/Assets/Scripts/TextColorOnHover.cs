/*
 * Colours a TextMeshPro label from the state of the Button on the same object: disabledColor while
 * it is not interactable, hoverColor under the pointer when it is, and the starting colour
 * otherwise. Update polls IsInteractable and recolours only when that state changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextColorOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public TextMeshPro text;
    public Color hoverColor;
    public Color initColor;
    public Color disabledColor;
    public Button button;
    bool buttonInteractable = false;
    void Awake()
    {
        if(text != null)
        {
            // The colour the label starts with replaces any Inspector value as the normal colour.
            initColor = text.color;
        }

        // Awake needs a Button on this object, because IsInteractable is called on it directly.
        button = this.gameObject.GetComponent<Button>();
        buttonInteractable = button.IsInteractable();
        if (!this.buttonInteractable)
        {
            text.color = disabledColor;
        }
    }
    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if(!this.buttonInteractable && this.button.IsInteractable())
        {
            this.buttonInteractable = true;
            text.color = initColor;
        }
        else if(this.buttonInteractable && !this.button.IsInteractable())
        {
            this.buttonInteractable = false;
            text.color = disabledColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(this.button != null && !this.button.IsInteractable())
        {
            return;
        }

        if(this.text == null)
        {
            return;
        }
        text.color = initColor;
    }

    /// <summary>
    /// Restores the normal colour on each enable, unless the button is not interactable.
    /// </summary>
    public void OnEnable()
    {
        if (this.button != null && !this.button.IsInteractable())
        {
            return;
        }

        if (this.text == null)
        {
            return;
        }
        text.color = initColor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(!this.button.IsInteractable())
        {
            return;
        }
        if (text != null)
        {
            text.color = hoverColor;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
    }

    
}
