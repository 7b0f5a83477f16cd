/*
 * Fills and updates one ship's display from a ShipManager.ShipDetails record. Awake links the
 * ShipContainerSelect child back to this container, and fillDetails stores the record and rebuilds
 * the texts and artifact slots. Later calls such as updateArmorDetails edit shipData in place and
 * redraw the stats. Artifact slots are recreated on each fill and report clicks through
 * ArtifactSelected, while setArtifactsClickable only toggles their clickable state. setPrice keeps
 * the prices in three fields, and updatePriceText shows them separately.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

// The on-screen container of one ship (store, rewards, silo upgrades, overview, battle details panel):
// shows a ShipManager.ShipDetails (name, sprite, armor, shield, movement, heat, artifact slots), and its price
// where it is sold or repaired. Clicks come through its ShipContainerSelect; artifact slot clicks through ArtifactSelected.
public class ShipDetails : MonoBehaviour
{
    [Header("Ship")]
    public ShipManager.ShipDetails shipData;
    public ShipManager.ShipDetails currentShipDetails;
    public int shipSaveID;
    public int id;
    public ShipContainerSelect shipContainerSelect;

    [Header("Display")]
    public TMP_Text shipName;
    public SpriteRenderer shipSprite;
    public TMP_Text armor;
    public TMP_Text shield;
    public TMP_Text movePoints;
    public TMP_Text maxHeat;
    public GameObject artifactPanel;
    public GameObject artifactSlotPrefab;
    public List<ArtifactSlot> artifactSlots = new List<ArtifactSlot>();
    public GameObject repairAnim;
    public GameObject disabledOverlay;
    public GameObject emptySlotDisplay;

    [Header("Price")]
    public TMP_Text priceText;
    public int price;
    public int priceModded;
    public int finalPrice;

    [Header("State")]
    public bool battleMode;
    public bool repairMode;
    public bool emptySlot;
    public bool purchased;
    public bool disableOnSelect = true;
    public bool artifactsClickable;

    public event EventHandler ArtifactSelected;

    void Awake()
    {
        if (shipContainerSelect == null)
        {
            shipContainerSelect = GetComponentInChildren<ShipContainerSelect>();
        }
        if (shipContainerSelect != null)
        {
            // Gives the select component its container, and its parent falls back to this object,
            // so a click can be traced back here. onShipClicked then greys out the container when
            // disableOnSelect is set.
            shipContainerSelect.shipDetails = this;
            if (shipContainerSelect.parent == null)
            {
                shipContainerSelect.parent = gameObject;
            }
            shipContainerSelect.shipClicked += onShipClicked;
        }
    }

    void Start()
    {
        if (emptySlot && emptySlotDisplay != null)
        {
            emptySlotDisplay.SetActive(true);
        }
    }

    public void fillDetails(ShipManager.ShipDetails details, string sortingLayer)
    {
        shipData = details;
        // Only the first record filled is kept as currentShipDetails; later fills replace shipData
        // alone.
        if (currentShipDetails == null)
        {
            currentShipDetails = details;
        }
        emptySlot = false;
        shipSaveID = details.shipSaveID;
        if (shipContainerSelect != null)
        {
            shipContainerSelect.shipSaveID = details.shipSaveID;
        }

        if (!string.IsNullOrEmpty(sortingLayer) && GetComponent<SortingGroup>() != null)
        {
            GetComponent<SortingGroup>().sortingLayerName = sortingLayer;
        }

        if (shipName != null)
        {
            shipName.text = details.name;
        }
        if (shipSprite != null && details.sprite != null)
        {
            shipSprite.sprite = details.sprite;
        }
        updateStats();
        fillArtifactSlots();
    }

    public void updateStats()
    {
        if (shipData == null)
        {
            return;
        }
        if (armor != null)
        {
            armor.text = shipData.currentArmor + "/" + shipData.maxArmor;
        }
        if (shield != null)
        {
            shield.text = shipData.shield.ToString();
        }
        if (movePoints != null)
        {
            movePoints.text = shipData.movementPoints.ToString();
        }
        if (maxHeat != null)
        {
            maxHeat.text = shipData.heat.ToString();
        }
    }

    void fillArtifactSlots()
    {
        foreach (ArtifactSlot slot in artifactSlots)
        {
            if (slot != null)
            {
                Destroy(slot.gameObject);
            }
        }
        // Old slots are destroyed before the panel check, so a container without a panel or prefab
        // ends up with no slots.
        artifactSlots.Clear();
        if (artifactPanel == null || artifactSlotPrefab == null)
        {
            return;
        }
        // The slot count comes from maxArtifactSlots, not from the number of artifacts fitted.
        for (int i = 0; i < shipData.maxArtifactSlots; i++)
        {
            GameObject slotObject = Instantiate(artifactSlotPrefab, Vector3.zero, Quaternion.identity);
            slotObject.transform.SetParent(artifactPanel.transform, false);
            ArtifactSlot slot = slotObject.GetComponent<ArtifactSlot>();
            slot.shipDetailsContainer = this;
            slot.artifactIndex = i;
            // Slots beyond the ship's artifact list get a new, default ArtifactDetails. With 3
            // slots and one artifact, indexes 1 and 2 are filled with such defaults.
            ShipManager.ArtifactDetails artifact = i < shipData.artifacts.Count ? shipData.artifacts[i] : new ShipManager.ArtifactDetails();
            slot.fillDetails(artifact, artifactsClickable);
            // An unremovable artifact stays unclickable even when clicks are allowed, while an
            // empty slot is clickable whenever clicks are allowed.
            slot.clickableMode = artifactsClickable && (slot.emptySlot || !artifact.unremovable);
            slot.OnMouseClickEvent += onArtifactSlotClicked;
            artifactSlots.Add(slot);
        }
    }

    public void setArtifactsClickable(bool clickable)
    {
        artifactsClickable = clickable;
        foreach (ArtifactSlot slot in artifactSlots)
        {
            slot.clickableMode = clickable && (slot.emptySlot || !slot.artifactDetails.unremovable);
        }
    }

    private void onArtifactSlotClicked(object sender, EventArgs e)
    {
        // Forwards the slot as sender, so listeners know which slot, and through its artifactIndex
        // which position, was clicked.
        ArtifactSelected?.Invoke(sender, EventArgs.Empty);
    }

    private void onShipClicked(object sender, EventArgs e)
    {
        if (disableOnSelect)
        {
            disableSelect();
        }
    }

    public void setPrice(int price, int priceModded)
    {
        this.price = price;
        this.priceModded = priceModded;
        // Clamped at zero: a price of 10 with a modifier of -15 gives a finalPrice of 0.
        finalPrice = Math.Max(price + priceModded, 0);
    }

    // shows the final price; a changed price is shown with the old one struck through
    public void updatePriceText(int price, int finalPrice)
    {
        if (priceText == null)
        {
            return;
        }
        // TextMeshPro rich text strikes out the old price; for example, 10 and 8 show as 10 struck
        // through, followed by 8.
        priceText.text = price == finalPrice ? finalPrice.ToString() : "<s>" + price + "</s> " + finalPrice;
    }

    public void disableSelect()
    {
        if (shipContainerSelect != null)
        {
            shipContainerSelect.clicked = true;
            shipContainerSelect.enabled = false;
        }
        if (disabledOverlay != null)
        {
            disabledOverlay.SetActive(true);
        }
    }

    public void playRepairAnim()
    {
        if (repairAnim != null)
        {
            // Turning it off and on again restarts it when it is already active.
            repairAnim.SetActive(false);
            repairAnim.SetActive(true);
        }
    }

    public void updateArmorDetails(int repairAmount)
    {
        // Repairs cap at maxArmor: 8 of 10 armor repaired by 5 becomes 10, not 13.
        shipData.currentArmor = Mathf.Min(shipData.currentArmor + repairAmount, shipData.maxArmor);
        updateStats();
    }

    public void changeArmorToFull()
    {
        shipData.currentArmor = shipData.maxArmor;
        updateStats();
    }
}
