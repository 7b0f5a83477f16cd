/*
 * Shows gamepad hints on a card, and only while the active device is a gamepad. The play icon
 * shows while the card is highlighted. The cycle-targets icon shows while the card targets with
 * anything other than board targeting. Both follow the card's highlight and targeting events
 * subscribed in Start.
 */
using UnityEngine;

public class CardHighlightPlayIcon : MonoBehaviour
{
    public GameObject icon;
    public GameObject cycleTargetsIcon;
    public Card card;
    public GameManager gm;
    private void Start()
    {
        card = this.gameObject.GetComponent<Card>();
        card.OnCardHighlighted += OnOnCardHighlighted;
        card.OnCardDeHighlighted += OnOnCardDeHighlighted;
       


      gm = ReferenceManager.instance.gameManager;

        card.OnCardStartedTargeting += CardOnOnCardStartedTargeting;
        card.OnCardStoppedTargeting += CardOnOnCardStoppedTargeting;
    }

    private void CardOnOnCardStoppedTargeting(object sender, System.EventArgs e)
    {
        // The cycle icon is hidden only for non-board targeting, the only case in which it is
        // shown.
        if (card.targeting as TargetingBoard == null)
        {
            cycleTargetsIcon.SetActive(false);
        }

    }

    private void CardOnOnCardStartedTargeting(object sender, System.EventArgs e)
    {
        // Starting to target hides the play icon on every input device.
        icon.SetActive(false);

        if (GameInputManager.Instance.getActiveGameDevice() == GameInputManager.GameDevice.Gamepad)
        {
            if (card.targeting as TargetingBoard == null)
            {
                    cycleTargetsIcon.SetActive(true);
            }
        }
    }

    private void OnOnCardDeHighlighted(object sender, System.EventArgs e)
    {
        // The icon is hidden whatever the device, so a device switch during a highlight does not
        // leave it showing.
        icon.SetActive(false);
    }

    private void OnOnCardHighlighted(object sender, System.EventArgs e)
    {

        if (GameInputManager.Instance.getActiveGameDevice() == GameInputManager.GameDevice.Gamepad)
        {
            icon.SetActive(true);

        }
    }





    // Update is called once per frame
    void Update()
    {
        
    }
}
