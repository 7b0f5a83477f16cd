/*
 * Builds a set of three distinct silo upgrades for the first ship in shipManager.shipData, prices
 * them and applies the one the player picks. Start fetches the managers from ReferenceManager and
 * calls initList. initList draws types from upgradeProb, makes one SiloUpgradeContainer per type
 * under contentRoot and subscribes onUpgradeSelected to each. In store mode the price is getPrice
 * plus the summed ShipUpgradeModifiers, AdjustPrice reveals the modified price after a delay, and
 * OnCreditChange disables containers the player can no longer afford. onUpgradeSelected raises the
 * ship stat, deducts finalPrice, raises ShipUpgraded and in store mode may reroll every price.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;
using RNGNeeds;
using System;

public class SiloUpgradesManager : MonoBehaviour
{

	public GameObject siloUpgradePrefab;
	/// <summary>
	/// When true, containers are priced and gated by credit; when false, a selection also changes
	/// the player ship unit already on the cell grid.
	/// </summary>
	public bool storeMode = true;
	public GameObject contentRoot;
	public PlayerManager playerManager;
	public ShipManager shipManager;
	public PopupTextManager popupTextManager;

	/// <summary>
	/// Filled by initList in the order the types were drawn; AdjustPrice, OnCreditChange and the
	/// post-purchase repricing all walk it.
	/// </summary>
	public List<SiloUpgradeContainer> listOfUpgrades;
	/// <summary>
	/// Set only in initList, when any container has a nonzero modifier total, and cleared after the
	/// first purchase reprices the list, so repricing happens at most once per initList.
	/// </summary>
	private bool _adjustPricesAfterPurchase = false;
	/// <summary>
	/// A public delegate field rather than an event, raised from onUpgradeSelected after credit is
	/// deducted.
	/// </summary>
	public EventHandler<ShipUpgradedEventArgs> ShipUpgraded;
	/// <summary>
	/// With singleClickMode on, the first selection sets upgraded and later ones return early; with
	/// it off, upgraded is set but not checked.
	/// </summary>
	public bool singleClickMode = false;
	public bool upgraded = false;
	public ShipStoreManager shipStoreManager;
	public GameObject shipSwapAnimationPrefab;
	/// <summary>
	/// initList keeps drawing from this until it has three distinct eligible types, so it must be
	/// able to yield at least three of them.
	/// </summary>
	public ProbabilityList<SiloUpgrade> upgradeProb;

	public enum SiloUpgrade
	{
		Armor,
		Shield,
		Move,
		Slots,
		Cooldown
	}

	// Use this for initialization
	void Start()
	{
		// initList reads these references, so it is called only after they are set.
		playerManager = ReferenceManager.instance.playerManager;
		shipManager = ReferenceManager.instance.shipManager;
		popupTextManager = ReferenceManager.instance.popupTextManager;
		initList();
	}

	public void OnEnable()
	{
		// Registers this instance so other code can reach it through ReferenceManager; OnDisable
		// clears the slot again.
		ReferenceManager.instance.siloUpgradesManager = this;
	}

	public void OnDisable()
	{
		ReferenceManager.instance.siloUpgradesManager = null;
	}

	public void initList()
	{
		List<SiloUpgrade> upgradeTypes = new List<SiloUpgrade>();

		// Duplicates are skipped, and Slots is skipped once the first ship has 6 or more artifact
		// slots, so at that cap only the other four types can be drawn.
		do
		{
			var upgrade = upgradeProb.PickValue();

			if (!upgradeTypes.Contains(upgrade))
			{
				if (upgrade != SiloUpgrade.Slots ||
					shipManager.shipData[0].maxArtifactSlots < 6)
				{
					upgradeTypes.Add(upgrade);
				}
			}
		}
		while (upgradeTypes.Count < 3);
	

		listOfUpgrades = new List<SiloUpgradeContainer>();

		foreach (SiloUpgrade type in upgradeTypes)
		{
			GameObject upgradeClone = Instantiate(siloUpgradePrefab,
				new Vector3(0, 0, 0), Quaternion.identity);
			SiloUpgradeContainer container = upgradeClone.GetComponent<SiloUpgradeContainer>();
			// Each container raises this on click, which is how onUpgradeSelected receives the
			// container as sender.
			container.onContainerSelected += onUpgradeSelected;
			listOfUpgrades.Add(upgradeClone.GetComponent<SiloUpgradeContainer>());

			if (storeMode)
			{
				int upgradePrice = getPrice(type);
				// Summed modifier for this base price; both go to setPrice, and the credit check
				// and purchase use container.finalPrice, not price.
				int shipUpgradeCostModifier = getShipUpgradeCostModifier(upgradePrice);

				container.setDetails(type, type.ToString(), getUpgradeVal(type));

				if (shipUpgradeCostModifier != 0)
				{
					_adjustPricesAfterPurchase = true;
				}

				container.setPrice(upgradePrice, shipUpgradeCostModifier);
				// Passes the base price for both arguments, so the unmodified price shows first
				// until AdjustPrice runs.
				container.updatePriceText(container.price, container.price);

				//if credits aren't enough after price reduction, disable option to buy
				if (playerManager.getCredit() < container.finalPrice)
				{
					container.disableSelect();
				}
			}
			else
			{
				container.setDetails(type, type.ToString(), getUpgradeVal(type));
			}


			// worldPositionStays false keeps the prefab's local layout under contentRoot; the
			// scale is then reset to 1.
			upgradeClone.transform.SetParent(contentRoot.transform, false);
			upgradeClone.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		if (storeMode)
		{
			// The delayed price reveal and live credit gating only matter when buying; the handler
			// is added once per initList call.
			StartCoroutine(AdjustPrice());
			playerManager.onCreditChange += OnCreditChange;
		}
	}

	IEnumerator AdjustPrice()
	{
		// The 1.2 second wait lets the base price show before any change is revealed.
		yield return new WaitForSeconds(1.2f);

		foreach (SiloUpgradeContainer container in listOfUpgrades)
		{
			// Only containers whose modifiers changed the price get new text and a popup of
			// priceModded; the popup is skipped when priceText is missing.
			if (container.price != container.finalPrice)
			{
				container.updatePriceText(container.price, container.finalPrice);
				if (container.priceText != null)
				{
					popupTextManager.ultimateTextDamageManager.Add(container.priceModded.ToString(),
						container.priceText.gameObject.transform,
						"modifiers");
				}
			}
		}
	}

	void OnCreditChange(object sender, CreditChangeArgs e)
	{
		foreach (SiloUpgradeContainer container in listOfUpgrades)
		{
			//if credits aren't enough after price reduction, disable option to buy
			if (playerManager.getCredit() < container.finalPrice)
			{
				container.disableSelect();
			}
		}
	}

	/// <summary>
	/// A coin flip picks the sign, then a step of 10 is added to a per-type base. Next(1, 2) always
	/// returns 1, so Armor, Shield and Slots give 60 or 80. Next(1, 3) returns 1 or 2, so Move and
	/// Cooldown give 70, 80, 100 or 110; for example Move with sign -1 and step 2 gives 90 - 20 =
	/// 70. A value outside the five cases keeps 100.
	/// </summary>
	public int getPrice(SiloUpgrade type)
	{
		//generate with range and randomness for each upgrade 

		//if random number is 1, then negative, else positive
		int positiveOrNegative = 1;
		int price = 100;

		switch (type)
		{
			case SiloUpgrade.Armor:
				if (RandomManager.instance.gmRandom.Next(0, 2) == 1)
				{
					positiveOrNegative = -1;
				}
				price = 70 + (RandomManager.instance.gmRandom.Next(1, 2) * 10 * positiveOrNegative);
				break;

			case SiloUpgrade.Shield:
				if (RandomManager.instance.gmRandom.Next(0, 2) == 1)
				{
					positiveOrNegative = -1;
				}
				price = 70 + (RandomManager.instance.gmRandom.Next(1, 2) * 10 * positiveOrNegative);
				break;

			case SiloUpgrade.Move:
				if (RandomManager.instance.gmRandom.Next(0, 2) == 1)
				{
					positiveOrNegative = -1;
				}
				price = 90 + (RandomManager.instance.gmRandom.Next(1, 3) * 10 * positiveOrNegative);
				break;

			case SiloUpgrade.Slots:
				if (RandomManager.instance.gmRandom.Next(0, 2) == 1)
				{
					positiveOrNegative = -1;
				}
				price = 70 + (RandomManager.instance.gmRandom.Next(1, 2) * 10 * positiveOrNegative);
				break;


			case SiloUpgrade.Cooldown:
				if (RandomManager.instance.gmRandom.Next(0, 2) == 1)
				{
					positiveOrNegative = -1;
				}
				price = 90 + (RandomManager.instance.gmRandom.Next(1, 3) * 10 * positiveOrNegative);
				break;
		}

		return price;
	}

	private int getShipUpgradeCostModifier(int price)
	{
		// Each registered modifier computes its adjustment from the same base price and the
		// results are summed; with no modifiers the total is 0 and AdjustPrice shows no change.
		ShipUpgradeModifier[] modifiers = ReferenceManager.instance.ShipUpgradeModifiers.ToArray();
		int total = 0;
		for (int i = 0; i < modifiers.Length; i++)
		{
			total += modifiers[i].shipUpgradeModifier(price);
		}

		return total;
	}

	/// <summary>
	/// Amount each upgrade adds to its stat; the final 10 is reached only by a value outside the
	/// five named members.
	/// </summary>
	public int getUpgradeVal(SiloUpgrade type)
	{
		switch (type)
		{
			case SiloUpgrade.Armor:
				return 6;
			case SiloUpgrade.Shield:
				return 3;
			case SiloUpgrade.Move:
				return 1;
			case SiloUpgrade.Slots:
				return 1;
			case SiloUpgrade.Cooldown:
				return 1;
		}

		return 10;
	}

	public void onUpgradeSelected(object sender, System.EventArgs e)
	{
		if (singleClickMode && upgraded)
		{
			return;
		}

		upgraded = true;
		SiloUpgradeContainer container = (SiloUpgradeContainer)sender;

		TbsFramework.Grid.CellGrid cellGrid = ReferenceManager.instance.cellGrid;

		// The stat always goes to shipData[0]; outside store mode the same change is mirrored on
		// the first player ship unit on the grid.
		switch (container.upgradeType)
		{
			case SiloUpgrade.Armor:
				shipManager.shipData[0].maxArmor += container.value;

				if (!storeMode)
				{
					cellGrid.GetPlayerShipUnits()[0].maxArmor += container.value;
					// Armor raises current armor by the same value as the maximum, while Shield
					// below refills current shield to the new maximum.
					cellGrid.GetPlayerShipUnits()[0].replenishArmor(container.value);
				}
				break;

			case SiloUpgrade.Shield:
				shipManager.shipData[0].maxShield += container.value;
				if (!storeMode)
				{
					cellGrid.GetPlayerShipUnits()[0].maxShield += container.value;
					cellGrid.GetPlayerShipUnits()[0].currentShield = cellGrid.GetPlayerShipUnits()[0].maxShield;
				}
				break;

			case SiloUpgrade.Move:
				shipManager.shipData[0].movementRange += container.value;
				if (!storeMode)
				{
					cellGrid.GetPlayerShipUnits()[0].TotalMovementPoints += container.value;
				}
				break;

			case SiloUpgrade.Slots:
				shipManager.shipData[0].maxArtifactSlots += container.value;
				if (!storeMode)
				{
					cellGrid.GetPlayerShipUnits()[0].maxArtifactSlots += container.value;
				}
				break;

			case SiloUpgrade.Cooldown:
				shipManager.shipData[0].heatCooldownRate += container.value;
				if (!storeMode)
				{
					cellGrid.GetPlayerShipUnits()[0].heatCooldownRate += container.value;
				}
				break;
		}

		int creditCost = container.finalPrice;
		int currentCredit = playerManager.getCredit();
		//pay for upgrade
		SoundEffectManager.instance.shipUpgraded();
		playerManager.deductCredit(creditCost);

		// Listeners get the container's ship details; in a battle scene the game manager is also
		// told directly.
		ShipUpgraded?.Invoke(this, new ShipUpgradedEventArgs(container.shipContainerSelect.shipDetails));

		if (NavigationManager.instance.IsBattleScene())
		{
			ReferenceManager.instance.gameManager.OnShipUpgraded(new ShipUpgradedEventArgs(container.shipContainerSelect.shipDetails));
		}

		if (storeMode)
		{
			if (_adjustPricesAfterPurchase)
			{
				// Every container, the one just bought included, gets a fresh random price and
				// modifier total, and credit is checked again against the new finalPrice.
				foreach (SiloUpgradeContainer silo in listOfUpgrades)
				{
					int upgradePrice = getPrice(silo.upgradeType);
					int shipUpgradeCostModifier = getShipUpgradeCostModifier(upgradePrice);

					silo.setDetails(silo.upgradeType, silo.upgradeType.ToString(), getUpgradeVal(silo.upgradeType));

					silo.setPrice(upgradePrice, shipUpgradeCostModifier);
					silo.updatePriceText(silo.price, silo.price);

					//if credits aren't enough after price reduction, disable option to buy
					if (playerManager.getCredit() < silo.finalPrice)
					{
						silo.disableSelect();
					}
				}

				_adjustPricesAfterPurchase = false;
			}

			// The swap animation is placed at the first child of the repair list, so that list
			// needs at least one entry after addMyShipsForRepair.
			shipStoreManager.addMyShipsForRepair();
			Instantiate(shipStoreManager.shipSwapAnimationPrefab, shipStoreManager.shipRepairsView.contentContainer.transform.GetChild(0).transform.position, Quaternion.identity);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
