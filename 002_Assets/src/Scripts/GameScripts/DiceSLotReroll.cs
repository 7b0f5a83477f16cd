/*
 * Reroll-slot variant of DiceSlot whose unslot clears the dice, label and sprites and disables the
 * reroll button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiceSLotReroll : DiceSlot
{
    public Button rerollButton;

    void Start()
    {

    }

    /// <summary>
    /// Unlike the base, it neither raises OnDiceUnSlotted nor returns the dice to its position.
    /// </summary>
    public override void unSlotDice(bool destroyDice = false)
    {
        dockedSprite.SetActive(false);
        highlightedSprite.SetActive(false);

        if (destroyDice)
        {
            Destroy(currentDice.gameObject);
        }
        
        currentDice = null;
        probText.text = "--";
        probText.color = new Color(166f / 255f, 47f / 255f, 47f / 255f);

        rerollButton.interactable = false;

    }

}
