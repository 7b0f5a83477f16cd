/*
 * A tile for one Silo upgrade. Awake finds the child ShipContainerSelect and subscribes to its
 * click. setDetails fills the kind, amount and localized label, setPrice works out the cost, and
 * updatePriceText shows it. The click is passed on as onContainerSelected only while selectable is
 * true, which disableSelect clears along with greying the tile.
 */
using System;
using TMPro;
using UnityEngine;

// One upgrade offered to the Silo's ship (SiloUpgradesManager): its kind, its amount, its price in store mode.
// Clicking it (through its ShipContainerSelect) raises onContainerSelected.
public class SiloUpgradeContainer : MonoBehaviour
{
    public SiloUpgradesManager.SiloUpgrade upgradeType;
    public int value;
    public string upgradeName;

    public ShipContainerSelect shipContainerSelect;
    public TMP_Text nameText;
    public TMP_Text valueText;
    public TMP_Text priceText;
    public GameObject disabledOverlay;

    public int price;
    public int priceModded;
    /// <summary>
    /// price plus priceModded, never below zero.
    /// </summary>
    public int finalPrice;
    public bool selectable = true;

    public event EventHandler onContainerSelected;

    void Awake()
    {
        if (shipContainerSelect == null)
        {
            shipContainerSelect = GetComponentInChildren<ShipContainerSelect>();
        }
        if (shipContainerSelect != null)
        {
            shipContainerSelect.shipClicked += onClicked;
        }
    }

    // the Silo's ship (always the first one) is the one upgraded
    void Start()
    {
        if (shipContainerSelect != null && shipContainerSelect.shipDetails == null)
        {
            shipContainerSelect.shipDetails = GetComponentInChildren<ShipDetails>();
        }
    }

    private void onClicked(object sender, EventArgs e)
    {
        if (!selectable)
        {
            return;
        }
        onContainerSelected?.Invoke(this, EventArgs.Empty);
    }

    public void setDetails(SiloUpgradesManager.SiloUpgrade type, string name, int val)
    {
        upgradeType = type;
        upgradeName = name;
        value = val;
        if (nameText != null)
        {
            // The lowercased name is the key looked up in the silo_upgrade_local table.
            nameText.text = LocalHelper.GetLocalizedTextInTable(name.ToLower(), "silo_upgrade_local");
        }
        if (valueText != null)
        {
            // Shown with a leading plus: 5 becomes "+5".
            valueText.text = "+" + val;
        }
    }

    public void setPrice(int price, int priceModded)
    {
        this.price = price;
        this.priceModded = priceModded;
        // For example, price 10 and priceModded -4 give 6, while price 10 and priceModded -15 give
        // 0 rather than -5.
        finalPrice = Math.Max(price + priceModded, 0);
    }

    public void updatePriceText(int price, int finalPrice)
    {
        if (priceText == null)
        {
            return;
        }
        // The parameters are used, not the fields. Equal prices show only the number; price 10 and
        // final 7 show "<s>10</s> 7", the old price struck through by TextMeshPro rich text.
        priceText.text = price == finalPrice ? finalPrice.ToString() : "<s>" + price + "</s> " + finalPrice;
    }

    public void disableSelect()
    {
        selectable = false;
        if (shipContainerSelect != null)
        {
            // Besides clearing selectable, it sets the selector's clicked flag, disables that
            // component, and shows the overlay if there is one.
            shipContainerSelect.clicked = true;
            shipContainerSelect.enabled = false;
        }
        if (disabledOverlay != null)
        {
            disabledOverlay.SetActive(true);
        }
    }
}
