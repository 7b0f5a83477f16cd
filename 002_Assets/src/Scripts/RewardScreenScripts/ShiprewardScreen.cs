/*
 * Shows a one-ship reward panel and, once the ship is clicked, inserts the ship into the fleet and
 * slides the panel away. OnEnable slides the panel in and builds the ship card only when no ship
 * was chosen and no card exists yet, subscribing onShipSelected to its click. Selecting a ship, or
 * a button calling raisePanel, starts panelUp. panelUp waits, slides the panel out through
 * hidePanel, waits again, raises onPanelUp and deactivates the object.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

// The ship reward after a battle (not for the Silo, who gets UpgradeSIloPanel): one ship is offered;
// taking it puts it in the fleet in front of the payload. onPanelUp tells the rewards screen the panel is gone.
public class ShiprewardScreen : MonoBehaviour
{
    public ShipManager shipManager;
    public GameObject shipContainerPrefab;
    public GameObject shipRewardedAnchor;
    public GameObject transactionCompleteMessage;
    public GameObject dimSquare;

    public bool shipAlreadySelected;
    public ShipManager.ShipDetails rewardedShip;
    private GameObject rewardContainer;

    public event EventHandler onPanelUp;

    private void OnEnable()
    {
        if (shipManager == null)
        {
            shipManager = ReferenceManager.instance.shipManager;
        }
        if (dimSquare != null)
        {
            dimSquare.SetActive(true);
        }
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(transform.DOLocalMove(new Vector3(0, 0, 0), .5f, false).SetEase(Ease.OutQuad));
        mySequence.Append(transform.DOLocalMove(new Vector3(0, .366f, 0), .25f, false).SetEase(Ease.InQuad));

        // Enabling the panel again replays the slide-in but keeps the ship that was already
        // offered or taken.
        if (shipAlreadySelected || rewardContainer != null)
        {
            return;
        }
        // With no ship to offer, no card is built, so no selection can happen.
        var offered = shipManager.getShopShips(1, true);
        if (offered.Count == 0)
        {
            return;
        }
        rewardedShip = offered[0];
        rewardContainer = Instantiate(shipContainerPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
        ShipDetails container = rewardContainer.GetComponent<ShipDetails>();
        container.fillDetails(rewardedShip, "UI");
        container.currentShipDetails = rewardedShip;
        container.shipContainerSelect.clickMode = true;
        container.shipContainerSelect.shipClicked += onShipSelected;
        rewardContainer.transform.SetParent(shipRewardedAnchor.transform, false);
        rewardContainer.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void onShipSelected(object sender, EventArgs e)
    {
        // Guards against a second click inserting the ship again and starting another panelUp.
        if (shipAlreadySelected)
        {
            return;
        }
        shipAlreadySelected = true;
        SoundEffectManager.instance.uiButtonLightClicked();

        // close ends as the index of the first ship named payload, so the reward goes right before
        // it: [a, b, payload] gives index 2 and becomes [a, b, reward, payload]. With no payload,
        // the loop runs to the end and the ship is appended.
        int close = 0;
        foreach (var ship in shipManager.shipData)
        {
            if (ship.shipName == "payload")
            {
                break;
            }
            close++;
        }
        shipManager.shipData.Insert(close, shipManager.shipDataByShipDetails(rewardedShip));
        if (transactionCompleteMessage != null)
        {
            transactionCompleteMessage.SetActive(true);
        }
        StartCoroutine(panelUp());
    }

    public void buttonClicked(object sender, EventArgs e)
    {
        raisePanel();
    }

    public void raisePanel()
    {
        StartCoroutine(panelUp());
    }

    IEnumerator panelUp()
    {
        // The first wait leaves the confirmation visible; the second covers the 0.75 s slide-out,
        // so listeners are told and the object is disabled only after the panel has left.
        yield return new WaitForSeconds(.75f);
        hidePanel();
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);
    }

    public void hidePanel()
    {
        if (dimSquare != null)
        {
            dimSquare.SetActive(false);
        }
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(transform.DOLocalMove(new Vector3(0, 0, 0), .25f, false).SetEase(Ease.OutQuad));
        mySequence.Append(transform.DOLocalMove(new Vector3(0, 4f, 0), .5f, false).SetEase(Ease.InQuad));
    }
}
