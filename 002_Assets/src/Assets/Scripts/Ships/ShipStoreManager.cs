/*
 * Runs the ship store screen: it fills three scroll views with ship containers for repair,
 * purchase and slot selection, plus one random tier upgrade offer. Everything is built once ship
 * data is loaded (DataLoaded). Click handlers then check credits, change the ship save data
 * through ShipManager, deduct credits and raise ShipRepaired, ShipBought or ShipUpgraded. Buying
 * takes two steps. shipSelectedForBuy records the chosen ship and opens the slot view.
 * shipSelectedForSwap then places it into a slot and moves artifacts across. Silo characters get
 * no buy or upgrade offers.
 */
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShipStoreManager : MonoBehaviour {
    [Header("Managers")]
    public ShipManager shipManager;
    public CardManager cardManager;
    public PlayerManager playerManager;
    public NavigationManager navigationManager;
    public DataPersistenceManager persistenceManager;
    public TextMeshPro creditText;
    public ScrollViewShowShips shipRepairsView;
    public ScrollViewShowShips shipBuyView;
    public ScrollViewShowShips shipSelectSlotView;
    public ShipDetails selectedShipDetails;


    public PopupTextManager popupTextManager;

    /// <summary>
    /// Static, so it is shared by every store instance. getRepairCost returns it unchanged for
    /// every ship, so each repair click costs 30 before modifiers.
    /// </summary>
    public static int baseRepairCost = 30;




    /// <summary>
    /// Holds the containers built by addMyShipsForRepair. AdjustPriceRepair walks this list after a
    /// delay to show modifier popups.
    /// </summary>
    public List<ShipDetails> listOfShipsToRepair = new List<ShipDetails>();
    /// <summary>
    /// Holds the containers built by addNewShips. Each container's id is its position in this list,
    /// and that id is passed as SelectedIndex when a purchase is reported.
    /// </summary>
    public List<ShipDetails> listOfShipsToBuy = new List<ShipDetails>();




    public EventHandler<ShipUpgradedEventArgs> ShipUpgraded;

    public EventHandler<ShipPurchasedEventArgs> ShipBought;

    public EventHandler ShipRepaired;



    public GameObject transactionCompleteMessage;

    /// <summary>
    /// Set by shipSelectedForBuy and read by shipSelectedForSwap to build the ShipData that goes
    /// into the chosen slot.
    /// </summary>
    public ShipManager.ShipDetails boughtShipDetails;
    /// <summary>
    /// The buy container that was clicked. After the swap it is marked purchased and disabled, so
    /// the same offer cannot be bought twice.
    /// </summary>
    private ShipDetails shipContainerSelectForBuy;

    /// <summary>
    /// The same container as upgradeShipContainer. This reference is read by the AdjustPriceUpgrade
    /// coroutine.
    /// </summary>
    public ShipDetails shipToUpgrade;
    public GameObject contentUpgradeAnchor;
    public GameObject buyShipPanel, siloUpgradesPanel;
    public List<GameObject> arrows;
    public GameObject shipSwapAnimationPrefab;
    public ShipDetails upgradeShipContainer;
    public GameObject upgradeClosedSprite;

    private CLogger logger;
    /// <summary>
    /// Set true by showShipsInSelectSlot and cleared by the first shipSelectedForSwap, so one buy
    /// places at most one ship.
    /// </summary>
    public bool shipSelectionActive = false;

    private void Start() {
        logger = CLogManager.Instance.GetLogger(this);
        logger.Info("Ship Store open for business");
        // Subscribing first and then checking for loaded prefabs covers both orders. If data is
        // already present, the handler is removed and called directly, so the views are not built
        // twice.
        shipManager.DataLoaded += DataLoaded;
        // the run may have been loaded as the scene loaded, before this Start
        if (shipManager.availableShipPrefabs != null && shipManager.availableShipPrefabs.Count > 0) {
            shipManager.DataLoaded -= DataLoaded;
            DataLoaded(this, EventArgs.Empty);
        }
        navigationManager = NavigationManager.instance;
        persistenceManager = DataPersistenceManager.instance;
        // Counts from the current credit to itself, which only sets the displayed number without a
        // visible animation.
        creditText.DOCounter(playerManager.getCredit(), playerManager.getCredit(), 1);
        popupTextManager = ReferenceManager.instance.popupTextManager;
        playerManager.onCreditChange += onCreditChange;
        // Silo characters see the silo upgrades panel instead of the buy panel. addNewShips and
        // addShipsForUpgrade also return early for them.
        if (playerManager.characterType == PlayerManager.CharacterType.Silo) {
            buyShipPanel.SetActive(false);
            siloUpgradesPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Builds the repair, buy and upgrade offers, in that order, from the loaded ship data.
    /// </summary>
    private  void DataLoaded(object sender, EventArgs e) {
        addMyShipsForRepair();
        addNewShips();
        addShipsForUpgrade();
    }
    public void OnEnable() {
        // Registers this store globally only while the component is enabled. OnDisable clears it
        // again.
        ReferenceManager.instance.shipStoreManager = this;
    }

    public void OnDisable() {
        ReferenceManager.instance.shipStoreManager = null;
    }

    /// <summary>
    /// Shows a floating +/- credit popup just below the credit text and animates the counter. For
    /// example, previous 120 and delta 30 increased gives a green "+30" popup while the counter
    /// runs from 120 to 150 over 2 seconds.
    /// </summary>
    public void onCreditChange(object sender, CreditChangeArgs e) {
        // A zero change produces no popup or animation.
        if (e.delta == 0) {
            return;
        }
        var textPos = creditText.gameObject.transform.position;
        textPos.y -= 0.04f;
        popupTextManager.ultimateTextDamageManager.Add(((e.increased) ? "+" : "") + e.delta.ToString(), textPos, (e.increased) ? "hudGreen" : "hudRed");
        creditText.DOCounter(e.previousCreditVal, playerManager.getCredit(), 2);
    }

    /// <summary>
    /// Rebuilds the repair view from the player's current ships. It is called again after an
    /// upgrade and when the repairs panel is shown, so it first destroys the old containers.
    /// </summary>
    public void addMyShipsForRepair() {

        foreach (Transform child in shipRepairsView.contentContainer.transform) {
            listOfShipsToRepair = new List<ShipDetails>();
            Destroy(child.gameObject);
        }

        foreach (var shipDetails in shipManager.getShipDetails(false)) {
            // The entry named "payload" is never offered for repair.
            if (shipDetails.internalName == "payload") {
                continue;
            }
            int price = getRepairCost(shipDetails);
            // The modifier is the sum of all registered repair cost modifiers. setPrice receives
            // it with the base price, and the container's finalPrice is read afterwards for the
            // affordability check.
            int priceModded = getRepairCostModifier(price);
            var repairShip = Instantiate(shipRepairsView.shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            repairShip.GetComponent<ShipDetails>().fillDetails(shipDetails, "UI");
            repairShip.GetComponent<ShipDetails>().setPrice(price, priceModded);
            // The text first shows the unmodified price. AdjustPriceRepair switches it to the
            // final price after 1.2 seconds if a modifier changed it.
            repairShip.GetComponent<ShipDetails>().updatePriceText(price, price);
            repairShip.GetComponent<ShipDetails>().repairMode = true;
            repairShip.GetComponent<ShipDetails>().disableOnSelect = false;
            repairShip.GetComponent<ShipDetails>().shipContainerSelect.shipMouseEnter += new EventHandler(shipHover);
            repairShip.GetComponent<ShipDetails>().shipContainerSelect.shipClicked += new EventHandler(shipSelectedForRepair);

            // A ship at full armor, or one the player cannot afford, is shown but cannot be
            // clicked.
            if (shipDetails.currentArmor == shipDetails.maxArmor || playerManager.getCredit() < repairShip.GetComponent<ShipDetails>().finalPrice) {
                repairShip.GetComponent<ShipDetails>().disableSelect();
            }


            repairShip.transform.parent = shipRepairsView.contentContainer.transform;
            repairShip.transform.localScale = new Vector3(1, 1, 1);
            listOfShipsToRepair.Add(repairShip.GetComponent<ShipDetails>());
        }
        // Starts the delayed price update only after the list is complete, because the coroutine
        // iterates listOfShipsToRepair.
        StartCoroutine(AdjustPriceRepair());
    }

    /// <summary>
    /// Fills the slot picker with the player's ships, followed by empty slots up to the character's
    /// slot limit. Each container's shipSaveID and glow arrow match its slot position.
    /// </summary>
    public void showShipsInSelectSlot() {
        // Mark as waiting for selection
        shipSelectionActive = true;

        // Clear ship select slot display panel of any current ships
        foreach (Transform child in shipSelectSlotView.contentContainer.transform) {
            Destroy(child.gameObject);
        }
        var shipsData = shipManager.getShipDetails(false);

        // Fill display panel with player's ships
        int index = 0;
        foreach (var shipDetails in shipsData) {
            if (shipDetails.internalName == "payload") {
                continue;
            }
            // index counts only the non-payload ships, so shipSaveID is the position among them.
            // For example, ships A, payload, B give IDs 0 for A and 1 for B.
            index += 1;
            var selectShip = Instantiate(shipSelectSlotView.shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            selectShip.GetComponent<ShipDetails>().fillDetails(shipDetails, "UI");
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.shipMouseEnter += new EventHandler(shipHover);
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.shipClicked += new EventHandler(shipSelectedForSwap);
            selectShip.transform.parent = shipSelectSlotView.contentContainer.transform;
            selectShip.transform.localScale = new Vector3(1, 1, 1);
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.shipSaveID = index - 1;
            // arrows needs at least as many entries as the slot limit (3), or this indexing fails.
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.glowSprite = arrows[index - 1].GetComponent<Image>();
        }
        bool isBound = ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Bound;
        // A Bound character with two ships has every slot filled, so no empty slots are added.
        bool isBoundShipsFull = isBound && index == 2;
        if (isBoundShipsFull) {
            // Bound Characters only start with 2 slots
            return;
        }
        int maxShips = isBound ? 2 : 3;
        // Add empty slots to display panel
        for (int i = index; i < maxShips; i++) {
            var selectShip = Instantiate(shipSelectSlotView.shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            selectShip.GetComponent<ShipDetails>().emptySlot = true;
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.shipMouseEnter += new EventHandler(shipHover);
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.shipClicked += new EventHandler(shipSelectedForSwap);
            selectShip.transform.parent = shipSelectSlotView.contentContainer.transform;
            selectShip.transform.localScale = new Vector3(1, 1, 1);
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.shipSaveID = i;
            selectShip.GetComponent<ShipDetails>().shipContainerSelect.glowSprite = arrows[i].GetComponent<Image>();
        }
    }

    /// <summary>
    /// Creates the buy offers for non-Silo characters with randomized prices. No price modifiers
    /// are applied (priceModded is 0), so AdjustPricePurchase shows a popup only if setPrice itself
    /// makes finalPrice differ from price.
    /// </summary>
    public void addNewShips() {
        if (playerManager.characterType == PlayerManager.CharacterType.Silo) {
            return;
        }
        int id = 0;
        foreach (var shipDetails in shipManager.getShopShips(2, true)) {
            int price = getShipPrice(shipDetails.price);
            int priceModded = 0;
            var cardShip = Instantiate(shipBuyView.shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            cardShip.GetComponent<ShipDetails>().fillDetails(shipDetails, "UI");
            cardShip.GetComponent<ShipDetails>().setPrice(price, priceModded);
            cardShip.GetComponent<ShipDetails>().updatePriceText(price, price);
            cardShip.GetComponent<ShipDetails>().shipContainerSelect.shipMouseEnter += new EventHandler(shipHover);
            cardShip.GetComponent<ShipDetails>().shipContainerSelect.shipClicked += new EventHandler(shipSelectedForBuy);
            cardShip.GetComponent<ShipDetails>().currentShipDetails = shipDetails;
            cardShip.GetComponent<ShipDetails>().disableOnSelect = false;
            cardShip.GetComponent<ShipDetails>().id = id;

            if (playerManager.getCredit() < cardShip.GetComponent<ShipDetails>().finalPrice) {
                cardShip.GetComponent<ShipDetails>().disableSelect();
            }

            listOfShipsToBuy.Add(cardShip.GetComponent<ShipDetails>());
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            cardShip.transform.SetParent(shipBuyView.contentContainer.transform, false);
            cardShip.transform.localScale = new Vector3(1, 1, 1);
            id++;

        }
        StartCoroutine(AdjustPricePurchase());
    }

    /// <summary>
    /// Moves the base price up or down by a random multiple of 10, between 10 and 50 inclusive.
    /// Next(0, 2) returns 0 or 1, and a 1 makes the offset negative. For example, base 200 with
    /// draws 1 and 3 gives 200 - 30 = 170, so prices fall in 150 to 250.
    /// </summary>
    public int getShipPrice(int basePrice) {

        int priceMultiplier = 1;
        int priceIncrease = RandomManager.instance.gmRandom.Next(0, 2);

        if (priceIncrease == 1) {
            priceMultiplier = -1;
        }
        return basePrice + (RandomManager.instance.gmRandom.Next(1, 6) * 10 * priceMultiplier);
    }

    /// <summary>
    /// Returns 60 for any argument. The base price passed in does not change the result.
    /// </summary>
    public int getShipUpgradePrice(int basePrice) {
        return 60;
    }

    /// <summary>
    /// Waits 1.2 seconds before revealing a modified upgrade price, so the base price is seen
    /// first. If price equals finalPrice, nothing changes.
    /// </summary>
    private IEnumerator AdjustPriceUpgrade() {
        yield return new WaitForSeconds(1.2f);



        if (shipToUpgrade.price == shipToUpgrade.finalPrice) {
            // There was no modifier for the cost so don't need to change it
            yield break;
        }

        // There was price adjustment so update button text and style
        shipToUpgrade.updatePriceText(shipToUpgrade.price, shipToUpgrade.finalPrice);
        if (shipToUpgrade.priceText != null) {
            popupTextManager.ultimateTextDamageManager.Add(shipToUpgrade.priceModded.ToString(), shipToUpgrade.priceText.gameObject.transform, "modifiers");
        }
    }
    /// <summary>
    /// Same delayed reveal as the upgrade version, applied to each repair container in
    /// listOfShipsToRepair.
    /// </summary>
    private IEnumerator AdjustPriceRepair() {
        yield return new WaitForSeconds(1.2f);

        foreach (var ship in listOfShipsToRepair) {
            if (ship.price == ship.finalPrice) {
                // There was no modifier for the cost so don't need to change it
                continue;
            }

            // There was price adjustment so update button text and style
            ship.updatePriceText(ship.price, ship.finalPrice);
            if (ship.priceText != null) {
                popupTextManager.ultimateTextDamageManager.Add(ship.priceModded.ToString(), ship.priceText.gameObject.transform, "modifiers");
            }
        }
    }

    /// <summary>
    /// Same delayed reveal, applied to each buy container in listOfShipsToBuy.
    /// </summary>
    private IEnumerator AdjustPricePurchase() {
        yield return new WaitForSeconds(1.2f);

        foreach (var ship in listOfShipsToBuy) {
            if (ship.price == ship.finalPrice) {
                // There was no modifier for the cost so don't need to change it
                continue;
            }

            // There was price adjustment so update button text and style
            ship.updatePriceText(ship.price, ship.finalPrice);
            if (ship.priceText != null) {
                popupTextManager.ultimateTextDamageManager.Add(ship.priceModded.ToString(), ship.priceText.gameObject.transform, "modifiers");
            }
        }
    }

    /// <summary>
    /// Sums what every registered upgrade modifier returns for this price, and returns 0 when none
    /// are registered. ToArray iterates a snapshot of the collection.
    /// </summary>
    private int getShipUpgradeCostModifier(int price) {
        var shipUpgradeModifiers = ReferenceManager.instance.ShipUpgradeModifiers.ToArray();
        int modifier = 0;
        foreach (var upgradeModifier in shipUpgradeModifiers) {
            modifier += upgradeModifier.shipUpgradeModifier(price);
        }
        return modifier;
    }

    /// <summary>
    /// Offers one random owned ship, below the current act's tier, as an upgrade to its next tier
    /// at the fixed upgrade price plus modifiers. If no ship qualifies, the upgrade area shows its
    /// closed sprite instead.
    /// </summary>
    public void addShipsForUpgrade() {
        if (playerManager.characterType == PlayerManager.CharacterType.Silo) {
            return;
        }
        // Only show ships whose tier is below the current act
        List<ShipManager.ShipDetails> shipsData = shipManager.getShipDetails(false).Where(x => x.tier < playerManager.actNum && x.internalName !="payload").ToList();

        // All your ships are already at the max tier for this act
        if (shipsData.Count == 0) {
            upgradeClosedSprite.SetActive(true);
            return;
        }


        // Get the Ship Data for randomly selected ship out of array of ship data
        ShipManager.ShipDetails randomShipDetails = shipsData[RandomManager.instance.gmRandom.Next(0, shipsData.Count)];
        // Get data for next tiered ship of randomly selected ship
        var upgradeShipDetails = shipManager.getUpgradePreview(randomShipDetails.shipIndex);
        int price = getShipUpgradePrice(upgradeShipDetails.price);
        int priceModded = getShipUpgradeCostModifier(price);

        var upgradeShip = Instantiate(shipBuyView.shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        upgradeShip.GetComponent<ShipDetails>().fillDetails(upgradeShipDetails, "UI");
        upgradeShip.GetComponent<ShipDetails>().setPrice(price, priceModded);
        upgradeShip.GetComponent<ShipDetails>().updatePriceText(price, price);
        upgradeShip.GetComponent<ShipDetails>().shipContainerSelect.shipClicked += new EventHandler(shipSelectedForUpgrade);
        upgradeShip.GetComponent<ShipDetails>().currentShipDetails = upgradeShipDetails;
        // Unlike repair and buy containers, the upgrade container disables itself when clicked,
        // matching the single upgrade allowed per visit.
        upgradeShip.GetComponent<ShipDetails>().disableOnSelect = true;


        if (playerManager.getCredit() < upgradeShip.GetComponent<ShipDetails>().finalPrice)
        {
            upgradeShip.GetComponent<ShipDetails>().disableSelect();
        }

        upgradeShip.transform.SetParent(contentUpgradeAnchor.transform, false);
        upgradeShip.transform.localScale = new Vector3(1, 1, 1);

        shipToUpgrade = upgradeShip.GetComponent<ShipDetails>();

        StartCoroutine(AdjustPriceUpgrade());

        // Kept so shipSelectedForSwap can hide this offer if the ship it upgrades is replaced.
        upgradeShipContainer = upgradeShip.GetComponent<ShipDetails>();
    }
    /// <summary>
    /// Applies the offered upgrade when the player can afford it. It sets the preview to full
    /// armor, writes the upgrade into the save data, rebuilds the repair view, plays the swap
    /// animation, charges the final price and raises ShipUpgraded.
    /// </summary>
    private void shipSelectedForUpgrade(System.Object sender, EventArgs e) {
        SoundEffectManager.instance.uiButtonLightClicked();
        var selectedSender = (ShipContainerSelect)sender;
        if (playerManager.getCredit() < selectedSender.shipDetails.finalPrice) {
            return;
        }
        selectedSender.shipDetails.changeArmorToFull();


        // The save file is updated before addMyShipsForRepair, so the rebuilt repair view shows
        // the upgraded ship.
        shipManager.upgradeShipSaveFile(selectedSender.shipDetails.shipSaveID);

        addMyShipsForRepair();

        // Unity's Destroy is deferred to the end of the frame, so the child at shipSaveID here is
        // still the container from before the rebuild. The animation appears at that position.
        var animationInstance = GameObject.Instantiate(shipSwapAnimationPrefab, shipRepairsView.contentContainer.transform.GetChild(selectedSender.shipDetails.shipSaveID).transform.position, Quaternion.identity);
        int price = selectedSender.shipDetails.finalPrice;
        var currentCredit = playerManager.getCredit();
        playerManager.deductCredit(price);
        ShipUpgraded?.Invoke(sender, new ShipUpgradedEventArgs(selectedSender.shipDetails));


        // Upgrading during act 4 also triggers the Decked Out achievement.
        if (playerManager.actNum == 4)
        {
            ReferenceManager.instance.achievementManager.TriggerDeckedOutAchievement();
        }
        // Hides the offer and shows the closed sprite, so only one upgrade can be bought per store
        // visit.
        selectedSender.parent.gameObject.SetActive(false);
        upgradeClosedSprite.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the repair list so armor and affordability reflect recent purchases, then returns
    /// from the slot picker to the buy and repair views.
    /// </summary>
    public void showShipRepairsPanel() {
        addMyShipsForRepair();
        shipRepairsView.gameObject.SetActive(true);
        shipBuyView.gameObject.SetActive(true);
        shipSelectSlotView.gameObject.SetActive(false);
    }
    public void showShipBuyPanel()
    {
        shipRepairsView.gameObject.SetActive(true);
        shipBuyView.gameObject.SetActive(true);
        shipSelectSlotView.gameObject.SetActive(false);
    }
    /// <summary>
    /// Resets the first_ship_reward dialogue variable before loading the wormhole choices scene.
    /// </summary>
    public void leaveSystem() {


        DialogueLua.SetVariable("first_ship_reward", false);

        navigationManager.loadEncounter(NavigationManager.SceneEnums.WormholeChoices, true);
    }

    private int getRepairCost(ShipManager.ShipDetails ship) {
        return baseRepairCost;
    }
    /// <summary>
    /// Adds up the adjustments from every registered repair cost modifier, and returns 0 when none
    /// are registered. The sum is what setPrice receives as priceModded.
    /// </summary>
    private int getRepairCostModifier(int price) {
        var repairCostMoifiers = ReferenceManager.instance.RepairCostModifiers.ToArray();
        int modifier = 0;
        foreach (var repairModifier in repairCostMoifiers) {
            modifier += repairModifier.repairCostModifier(price);
        }
        return modifier;
    }

    public void disableUpgradeShips() {
    }


    /// <summary>
    /// Second step of a purchase. It places the ship chosen in shipSelectedForBuy into the clicked
    /// slot, either replacing the ship there or inserting into an empty slot. It then charges the
    /// price, raises ShipBought, animates the slot and returns to the repair view after 2 seconds.
    /// </summary>
    public void shipSelectedForSwap(System.Object sender, EventArgs e) {
        // Only process a single selection per ship swap
        if (!shipSelectionActive) {
            return;
        }

        // Mark selection as done so no more slot selection allowed
        shipSelectionActive = false;
        SoundEffectManager.instance.uiButtonLightClicked();
        // Silo characters use up the selection but nothing is bought.
        if (playerManager.characterType == PlayerManager.CharacterType.Silo) {
            return;
        }

        var selectedSender = (ShipContainerSelect)sender;
        int selectedShipSaveID = selectedSender.shipSaveID;
        ShipData boughtShipData = shipManager.shipDataByShipDetails(boughtShipDetails);
        ShipData replacedShipData = null;

        // Disable upgrades panel if ship being replaced is the same ship
        if (upgradeShipContainer != null && upgradeShipContainer.shipContainerSelect.shipDetails.shipSaveID == selectedShipSaveID) {
            disableUpgradeShips();
            upgradeShipContainer.gameObject.SetActive(false);
        }
        // Move artifacts from replaced ship to new ship purchase
        if (!selectedSender.shipDetails.emptySlot) {
            replacedShipData = shipManager.shipData[selectedSender.shipDetails.shipSaveID];
            // Grab artifacts from replaced ship that don't have to stay with the ship, i.e. not unremovable
            var orphanedArtifacts = shipManager.shipData[selectedSender.shipDetails.shipSaveID].artifacts.Where(x => x.unremovable == false).ToList();
            // Number of artifacts that can be take from orphaned if any
            var orphanedLoops = Math.Min((boughtShipData.maxArtifactSlots - boughtShipData.artifacts.Count), orphanedArtifacts.Count);

            // For each of new ship's empty artifact slots, take a orphaned artifact and put it in the ship
            if (orphanedArtifacts.Count > 0 && orphanedLoops > 0) {
                foreach (var artifactData in orphanedArtifacts.GetRange(0, orphanedLoops)) {
                    // Ensure artifact is not set to consumed for loading into new Ship data
                    artifactData.consumed = false;
                    // Instantiate prefab and set position to player ship to set player refs
                    var artifactInstance = shipManager.GetArtifactPrefab(artifactData.artifcatName);
                    var playerShipSaveID = selectedSender.shipDetails.shipSaveID;
                    artifactInstance.OnPickUp(boughtShipData, playerShipSaveID);
                    // Add artifact to boughtship's artifact list to prep it to save
                    boughtShipData.artifacts.Add(artifactData);
                }
            }
            // The bought ship overwrites the replaced ship at the same index in shipData.
            shipManager.shipData[selectedSender.shipDetails.shipSaveID] = boughtShipData;

        }
        // Add ship in front of the payload
        else {
            // close becomes the index of the first ship named "payload", or the list length if
            // there is none, in which case the new ship is appended at the end.
            int close = 0;
            foreach (var ship in shipManager.shipData) {
                if (ship.shipName == "payload") {
                    break;
                }
                close++;
            }
            shipManager.shipData.Insert(close, boughtShipData);
        }
        shipContainerSelectForBuy.purchased = true;
        // Charges the final price of the preview filled in shipSelectedForBuy. This is the price
        // after any modifier, not the base price.
        playerManager.deductCredit(selectedShipDetails.finalPrice);
        // ReplacedShip is null when an empty slot was filled, and the replaced ship's name
        // otherwise.
        ShipBought?.Invoke(sender, new ShipPurchasedEventArgs(listOfShipsToBuy,selectedShipDetails.id,replacedShipData != null ? replacedShipData.shipName:null));
        shipContainerSelectForBuy.disableSelect();
        var animationInstance = GameObject.Instantiate(shipSwapAnimationPrefab, selectedSender.transform.position, Quaternion.identity);

        var newSelectShip = Instantiate(shipSelectSlotView.shipContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        // Builds the slot's new container from the updated ship list, at the index of the clicked
        // slot.
        newSelectShip.GetComponent<ShipDetails>().fillDetails(shipManager.getShipDetails(false)[selectedShipSaveID], "UI");
        StartCoroutine(animateGlow(arrows[selectedSender.shipDetails.shipSaveID].GetComponent<Image>()));
        Destroy(selectedSender.parent);
        newSelectShip.transform.SetParent(shipSelectSlotView.contentContainer.transform);
        // Moves the new container to the clicked slot's position, so the slot order matches the
        // save IDs.
        newSelectShip.transform.SetSiblingIndex(selectedShipSaveID);
        newSelectShip.transform.localScale = new Vector3(1, 1, 1);

        // Invoke finds the method by name, so renaming showShipRepairsPanel would silently break
        // this delayed call.
        Invoke("showShipRepairsPanel", 2);
    }

    /// <summary>
    /// Blinks the slot arrow by switching the glow between 1 and 23 every 0.1 seconds and ends at
    /// 1. After another second it shows the transaction complete message, about 1.4 seconds in
    /// total.
    /// </summary>
    private IEnumerator animateGlow(Image glowSprite) {
        SoundEffectManager.instance.shipBoughtBlink();
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 1);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 23);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 1);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 23);
        yield return new WaitForSeconds(0.1f);
        glowSprite.materialForRendering.SetFloat("_GlowGlobal", 1);
        yield return new WaitForSeconds(1f);
        transactionCompleteMessage?.SetActive(true);
    }

    /// <summary>
    /// First step of a purchase when the player can afford it. It prepares the slot picker, shows
    /// the chosen ship in the preview with its price, and remembers the offer for
    /// shipSelectedForSwap.
    /// </summary>
    public void shipSelectedForBuy(System.Object sender, EventArgs e) {
        SoundEffectManager.instance.uiButtonLightClicked();
        var selectedSender = (ShipContainerSelect)sender;
        if (playerManager.getCredit() < selectedSender.shipDetails.finalPrice) {
            return;
        }
        // Called before the views are switched, so the slot containers are rebuilt and
        // shipSelectionActive is set before any slot can be clicked.
        showShipsInSelectSlot();
        selectedShipDetails.fillDetails(selectedSender.shipDetails.shipData, "UI");
        shipSelectSlotView.gameObject.SetActive(true);
        shipBuyView.gameObject.SetActive(false);
        shipRepairsView.gameObject.SetActive(false);
        selectedShipDetails.setPrice(selectedSender.shipDetails.price, selectedSender.shipDetails.priceModded);
        boughtShipDetails = selectedSender.shipDetails.currentShipDetails;
        shipContainerSelectForBuy = selectedSender.shipDetails;
    }

    public void shipHover(System.Object sender, EventArgs e) {
        SoundEffectManager.instance.uiButtonHover();
    }

    /// <summary>
    /// Each click repairs 10 armor for the container's final price. It updates the display and the
    /// save data, then disables the container once armor reaches its maximum.
    /// </summary>
    public void shipSelectedForRepair(System.Object sender, EventArgs e) {
        SoundEffectManager.instance.uiButtonLightClicked();
        int repairAmount = 10;
        var selectedSender = (ShipContainerSelect)sender;
        if (playerManager.getCredit() < selectedSender.shipDetails.finalPrice) {
            return;
        }
        selectedSender.shipDetails.playRepairAnim();
        selectedSender.shipDetails.updateArmorDetails(repairAmount);
        shipManager.repairShipSaveFile(selectedSender.shipDetails.shipSaveID, repairAmount);
        int price = selectedSender.shipDetails.finalPrice;
        var currentCredit = playerManager.getCredit();
        playerManager.deductCredit(price);
        // Checks after the repair, so the click that fills the armor is the last one accepted.
        if (selectedSender.shipDetails.shipData.currentArmor == selectedSender.shipDetails.shipData.maxArmor) {
            selectedSender.shipDetails.disableSelect();
        }
        ShipRepaired?.Invoke(sender, EventArgs.Empty);
    }

    // Update is called once per frame
    void Update() {

    }
}

/// <summary>
/// Carries a purchase to ShipBought listeners: all buy offers, the bought offer's index among them,
/// the replaced ship's name, and the scene the purchase happened in.
/// </summary>
public class ShipPurchasedEventArgs : EventArgs {
    public List<ShipDetails> Ships;
    public string ReplacedShip;
    public int SelectedIndex;
    public string Source;

    public ShipPurchasedEventArgs(List<ShipDetails> ships, int selectedIndex=0, string replacedShip="") {
        Ships = ships;
        SelectedIndex = selectedIndex;
        // Source is taken from the scene current when the event is created, not passed in by the
        // caller.
        Source = NavigationManager.instance.currentScene.ToString();
        ReplacedShip = replacedShip;
    }
}

/// <summary>
/// Carries the upgraded ship's container to ShipUpgraded listeners.
/// </summary>
public class ShipUpgradedEventArgs : EventArgs {
    public ShipDetails Ship;

    public ShipUpgradedEventArgs(ShipDetails ship) {
        Ship = ship;
    }
}
