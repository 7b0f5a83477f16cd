using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A die of the player's dice panel: shows its value, and is dragged onto a DiceSlot (through its DiceDrop) to be used.
public class Dice : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int value = 1;

    public Canvas canvas;
    public GameObject dicePanel; //Where the die goes back when it is not slotted
    public Image image;
    public Sprite[] diceSprites = new Sprite[6]; //One face per value, 1 to 6

    public bool enableInteraction = true;

    public Transform parentAfterDrag; //Set by the DiceDrop the die is dropped on
    public DiceSlot diceSlot; //The slot holding the die, if any

    void Start()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        updateSprite();
    }

    public void updateSprite()
    {
        if (image != null && diceSprites != null && value >= 1 && value <= diceSprites.Length)
        {
            image.sprite = diceSprites[value - 1];
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enableInteraction)
        {
            return;
        }

        //Taking the die out of its slot frees the slot
        if (diceSlot != null)
        {
            DiceSlot previousSlot = diceSlot;
            diceSlot = null;
            if (previousSlot.currentDice == this)
            {
                previousSlot.currentDice = null;
                previousSlot.OnDiceUnSlotted?.Invoke(this, System.EventArgs.Empty);
                previousSlot.dockedSprite.SetActive(false);
            }
        }

        parentAfterDrag = transform.parent;
        if (canvas != null)
        {
            transform.SetParent(canvas.transform);
        }
        transform.SetAsLastSibling();
        if (image != null)
        {
            image.raycastTarget = false;
        }

        foreach (DiceSlot slot in FindObjectsOfType<DiceSlot>())
        {
            slot.diceDraggingStarted();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enableInteraction)
        {
            return;
        }
        Vector3 position = eventData.position;
        if (Camera.main != null)
        {
            position = Camera.main.ScreenToWorldPoint(position);
        }
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!enableInteraction)
        {
            return;
        }
        if (image != null)
        {
            image.raycastTarget = true;
        }

        foreach (DiceSlot slot in FindObjectsOfType<DiceSlot>())
        {
            slot.diceDraggingStopped();
        }

        if (diceSlot == null)
        {
            //Not dropped on a slot: back to the panel
            resetDicePosition();
            return;
        }
        transform.SetParent(parentAfterDrag);
        transform.localPosition = Vector3.zero;
    }

    //Puts the die back in the dice panel
    public void resetDicePosition()
    {
        diceSlot = null;
        Transform panel = dicePanel != null ? dicePanel.transform : parentAfterDrag;
        if (panel != null)
        {
            transform.SetParent(panel);
            parentAfterDrag = panel;
        }
        transform.localScale = new Vector3(1, 1, 1);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }

    //The die is lost (no room for it): it shrinks away
    public void animateDestroy()
    {
        enableInteraction = false;
        transform.DOScale(Vector3.zero, 0.3f).OnComplete(() => Destroy(gameObject));
    }
}
