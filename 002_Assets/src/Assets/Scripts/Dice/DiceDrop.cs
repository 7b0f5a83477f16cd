/*
 * Drop target for dragged dice. On a drop, the die's post-drag parent becomes this object and the
 * die is slotted into the linked dice slot. Hovering sets the animator's "Hovering" flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class DiceDrop : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler{
    public DiceSlot diceSlot;

    public Animator animator;

    void IDropHandler.OnDrop(PointerEventData eventData){
        GameObject dropped = eventData.pointerDrag;
        if (dropped == null){
            return;
        }

        Dice d = dropped.GetComponent < Dice >();

        // The die and slot are linked both ways: the slot receives the die and the die records the
        // slot.
        d.parentAfterDrag = transform;

        diceSlot.slotDice(d);
        d.diceSlot = diceSlot;
    }



    // Start is called before the first frame update
    void Start(){
    }

    // Update is called once per frame
    void Update(){
    }

    public void OnPointerEnter(PointerEventData eventData){
        animator.SetBool("Hovering", true);
        Debug.Log("YEEEHAAAAA");
    }

    public void OnPointerExit(PointerEventData eventData){
        animator.SetBool("Hovering", false);
    }
}
