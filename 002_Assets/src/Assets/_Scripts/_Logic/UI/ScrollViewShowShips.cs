/*
 * Fills a scroll view with one ship container per ship from the ship manager, skipping the payload
 * ship unless showPayload is set. It sets what each container lets the player click, then relays
 * each container's hover, click and artifact events through its own three events, so a caller
 * subscribes here once instead of on every container. clearView destroys every child of the
 * content container and empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A scroll view of the player's ships, one ShipDetails container each (ship store, artifact reward, overview).
public class ScrollViewShowShips : MonoBehaviour
{
    public GameObject contentContainer;
    public GameObject shipContainerPrefab;
    public bool showPayload;
    public List<ShipDetails> shipsInView = new List<ShipDetails>();

    public event EventHandler OnShipMouseEnter;
    public event EventHandler OnShipSelected;
    // sender: the ArtifactSlot clicked
    public event EventHandler OnArtifactSelected;

    // viewOnly: nothing can be clicked; selectShips: the ships can be picked; showStats: battle stats shown
    public void addMyShips(bool viewOnly, bool selectShips, bool showStats, string sortingLayer)
    {
        foreach (ShipManager.ShipDetails shipDetails in ReferenceManager.instance.shipManager.getShipDetails(false))
        {
            if (!showPayload && shipDetails.internalName == "payload")
            {
                continue;
            }
            GameObject shipObject = Instantiate(shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            ShipDetails container = shipObject.GetComponent<ShipDetails>();
            // Artifacts can be clicked only when the view is neither view-only nor picking ships.
            container.artifactsClickable = !viewOnly && !selectShips;
            container.battleMode = showStats;
            container.disableOnSelect = false;
            container.fillDetails(shipDetails, sortingLayer);
            if (container.shipContainerSelect != null)
            {
                // Ships can be clicked only when picking ships and not view-only.
                container.shipContainerSelect.clickMode = !viewOnly && selectShips;
                container.shipContainerSelect.shipMouseEnter += onShipMouseEnter;
                container.shipContainerSelect.shipClicked += onShipClicked;
            }
            container.ArtifactSelected += onArtifactSelected;
            // With false, the container keeps its local position relative to the new parent, and
            // its scale is then set back to 1.
            shipObject.transform.SetParent(contentContainer.transform, false);
            shipObject.transform.localScale = new Vector3(1, 1, 1);
            shipsInView.Add(container);
        }
    }

    private void onShipMouseEnter(object sender, EventArgs e)
    {
        OnShipMouseEnter?.Invoke(sender, e);
    }

    private void onShipClicked(object sender, EventArgs e)
    {
        OnShipSelected?.Invoke(sender, e);
    }

    private void onArtifactSelected(object sender, EventArgs e)
    {
        OnArtifactSelected?.Invoke(sender, e);
    }

    public void clearView()
    {
        // Destroy takes effect at the end of the frame, so the children still exist right after
        // this call, while the list is emptied at once.
        foreach (Transform child in contentContainer.transform)
        {
            Destroy(child.gameObject);
        }
        shipsInView.Clear();
    }
}
