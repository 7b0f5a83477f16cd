/*
 * Attaches an optional dice requirement to a choice. A required value of 0 hides the dice slot.
 * Any other value shows the slot with a label such as 4+ and passes the value on to the DiceSlot.
 * getSlottedDiceVal reports the slotted die's value, or 0 when the slot is empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChoiceComponent : MonoBehaviour, IPointerClickHandler
{
    public GameObject diceSlot;
    public TextMeshProUGUI diceText;
    public int requiredDiceVal;
    public DiceManager diceManager;

    // Start is called before the first frame update
    void Start()
    {
        diceManager = ReferenceManager.instance.diceManager;
        if(requiredDiceVal == 0)
        {
            diceSlot.SetActive(false);
        }
        
    }

    public int getSlottedDiceVal()
    {
        DiceSlot slot = diceSlot.GetComponent<DiceSlot>();
        if(slot.currentDice != null)
        {
            return slot.currentDice.value;
        }
            
        return 0;
    }

    public void setChoiceDice(int diceVal)
    {
        requiredDiceVal = diceVal;
        if(diceVal == 0)
        {
            diceSlot.SetActive(false);
        }
        else
        {
            diceSlot.SetActive(true);
            diceSlot.GetComponent<DiceSlot>().requiredDiceVal = requiredDiceVal;
            diceText.text = diceVal.ToString() + "+";
        }


       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (diceSlot.GetComponent<DiceSlot>().currentDice == null)
            return;

        // A click with an empty slot was ignored above. Otherwise the slotted die goes back
        // through the dice manager under DiceManager.RandomEvent.
        diceManager.removeDice(diceSlot.GetComponent<DiceSlot>().currentDice, DiceManager.RandomEvent);
    }
}
