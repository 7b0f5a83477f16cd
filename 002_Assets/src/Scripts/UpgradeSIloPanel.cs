/*
 * Shows the ship at index 0 from shipManager and closes once an upgrade has been applied. Start
 * subscribes onUpgradeSelected to siloUpgradeManager.ShipUpgraded, and OnEnable slides the panel
 * in and rebuilds the ship container under shipRewardedAnchor. When an upgrade event arrives, the
 * handler shows the completion message, plays the swap effect at the old container, rebuilds the
 * container from freshly read details and starts the delayed retract. onPanelUp fires once the
 * retract finishes, then the object deactivates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UpgradeSIloPanel : MonoBehaviour
{
    
    public GameManager gm;
    public ScrollViewShowShips scrollViewShowShips;
    public SiloUpgradesManager siloUpgradeManager;


    public GameObject shipContainer;
    public GameObject shipContainerPrefab;
    public GameObject shipRewardedAnchor;
    public ShipManager shipManager;
    private ShipManager.ShipDetails rewardedShip;

    public GameObject transactionCompleteMessage;
    /// <summary>
    /// Set to true by onUpgradeSelected. This class never clears it.
    /// </summary>
    public bool rewardSelected;

    public GameObject siloContainer;
    public GameObject shipSwapAnimationPrefab;

    public event EventHandler onPanelUp;

    void Start()
    {
        
        // The subscription is made in Start, so it happens only once for this object and is never
        // removed here.
        siloUpgradeManager.ShipUpgraded += onUpgradeSelected;

    }

    private void OnEnable()
    {
        
        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, 0, 0), .5f, false)
            .SetEase(Ease.OutQuad));

        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, .366f, 0), .25f, false)
            .SetEase(Ease.InQuad));
        // Any container from an earlier opening is destroyed, so only one sits under the anchor.
        if (siloContainer != null) Destroy(siloContainer);
        siloContainer = Instantiate(shipContainerPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);

        // The same index-0 details fill the display and are also stored as currentShipDetails.
        siloContainer.GetComponent<ShipDetails>().fillDetails(shipManager.shipDetailByIndex(0), "");
        siloContainer.GetComponent<ShipDetails>().currentShipDetails = shipManager.shipDetailByIndex(0);
        shipContainer.GetComponent<ShipDetails>().disableOnSelect = false;
        siloContainer.transform.SetParent(shipRewardedAnchor.transform, false);
        siloContainer.transform.localScale = new Vector3(1f, 1f, 1f);
        
    }

    public void onUpgradeSelected(object sender, EventArgs e)
    {
        rewardSelected = true;

        if (transactionCompleteMessage != null)
        {
            transactionCompleteMessage.SetActive(true);
        }

        if (shipSwapAnimationPrefab)
        {
            // The effect spawns at the old container's select position, so it must run before that
            // container is destroyed below.
            Instantiate(shipSwapAnimationPrefab, siloContainer.GetComponent<ShipDetails>().shipContainerSelect.gameObject.transform.position, Quaternion.identity);
        }

        // The container is rebuilt, not updated, so index 0 is read again after the upgrade event.
        Destroy(siloContainer);
        siloContainer = Instantiate(shipContainerPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
        siloContainer.GetComponent<ShipDetails>().fillDetails(shipManager.shipDetailByIndex(0), "");
        siloContainer.GetComponent<ShipDetails>().currentShipDetails = shipManager.shipDetailByIndex(0);
        shipContainer.GetComponent<ShipDetails>().disableOnSelect = false;
        siloContainer.transform.SetParent(shipRewardedAnchor.transform, false);
        siloContainer.transform.localScale = new Vector3(1f, 1f, 1f);

        StartCoroutine(panelUp());
    }

    /// <summary>
    /// Closing through the button uses the same delayed retract as an upgrade.
    /// </summary>
    public void buttonClicked(object sender, System.EventArgs e)
    {
        StartCoroutine(panelUp());
    }

    public void raisePanel()
    {
        StartCoroutine(panelUp());
    }

    public void raisePanelNoDelay()
    {
       
        StartCoroutine(panelUpNoDelay());
    }

    IEnumerator panelUpNoDelay()
    {
        hidePanel();
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The 1.5 s wait keeps the completion message and swap effect on screen before the panel
    /// leaves, so onPanelUp follows 2.25 s after the start.
    /// </summary>
    IEnumerator panelUp()
    {
        yield return new WaitForSeconds(1.5f);
        hidePanel();
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Tweens to the origin for .25 s, then up to y = 4 for .5 s. The .75 s waits in both
    /// coroutines match this total.
    /// </summary>
    public void hidePanel()
    {
       
        Sequence mySequence = DOTween.Sequence();
        
        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, 0, 0), .25f, false)
            .SetEase(Ease.OutQuad));

        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, 4f, 0), .5f, false)
            .SetEase(Ease.InQuad));

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
