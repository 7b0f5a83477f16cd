/*
 * Gives each battle unit its own ship-details panel. Start instantiates the panel under the game
 * manager's shipDetailsPanel, fills it in battle mode from the unit's shipDetails and hides it.
 * Selecting the unit shows the panel and deselecting hides it. Turn starts, attacks, heat,
 * movement, shield and armor refills and undo all go through OnInfoChanged into updateInfo to
 * refresh the numbers.
 */
using TMPro;
using UnityEngine;

public class CreateShipBattleDetails : MonoBehaviour
{
    public GameObject shipDetailsPrefab;
    public GameObject shipPanel;
    public BaseUnit unit;
    // Start is called before the first frame update

    void Start()
    {
        GameObject panel = ReferenceManager.instance.gameManager.shipDetailsPanel;
        GameObject prefab = Instantiate(shipDetailsPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
        prefab.transform.SetParent(panel.transform);
        prefab.transform.localPosition = new Vector3(0f, 0f, 0f);
        unit = GetComponent<BaseUnit>();
        prefab.GetComponent<ShipDetails>().battleMode = true;
        prefab.GetComponent<ShipDetails>().fillDetails(this.GetComponent<BaseUnit>().shipDetails,"");
        GetComponent<BaseUnit>().UnitSelected += onUnitSelected;
        GetComponent<BaseUnit>().UnitDeselected += onUnitDeselected;
        ReferenceManager.instance.cellGrid.UnitTurnStart += OnInfoChanged;
        GetComponent<BaseUnit>().UnitAttacked += OnInfoChanged;
        GetComponent<BaseUnit>().UnitHeatGained += OnInfoChanged;
        GetComponent<BaseUnit>().UnitMoved += OnInfoChanged;
        GetComponent<BaseUnit>().UnitHeatLost += OnInfoChanged;
        GetComponent<BaseUnit>().ShieldReplinished += OnInfoChanged;
        GetComponent<BaseUnit>().ArmorReplinished += OnInfoChanged;
        ReferenceManager.instance.undoManager.OnUndoTrigered += OnInfoChanged;
        shipPanel = prefab;
        prefab.SetActive(false);
        ReferenceManager.instance.shipManager.OnShipNameChange += ShipManagerOnOnShipNameChange;
    }

    private void ShipManagerOnOnShipNameChange(object sender, ShipNameChangeEventArgs e)
    {
        // Only the entry whose save ID matches this unit is renamed.
        if (GetComponent<BaseUnit>().shipDetails.shipSaveID == e.shipSaveID)
        {
            GetComponent<BaseUnit>().shipDetails.name = e.shipName;
        }
    }

    private void OnInfoChanged(object sender, System.EventArgs e)
    {
        // Handlers on the global cell grid and undo manager can still fire after this component is
        // destroyed. Unity's overloaded equality makes a destroyed component compare equal to
        // null, so the update is skipped.
        if (this == null)
        {
            return;
        }
        updateInfo();
    }      

    public void onUnitSelected(object sender, System.EventArgs e)
    {
        // shipPanel is null until Start has built the panel.
        if (shipPanel==null)
        {
            return;
        }
        shipPanel.SetActive(true);
        updateInfo();
    }

    public void updateInfo()
    {
        // Each line shows the current value over the maximum, e.g. armor 3 of 5 as 3/5; heat is
        // shown against getHeatCapacity.
        shipPanel.GetComponent<ShipDetails>().armor.text = unit.currentArmor.ToString() + "/" + unit.maxArmor.ToString();
        shipPanel.GetComponent<ShipDetails>().shield.text = unit.currentShield.ToString() + "/" + unit.maxShield.ToString();
        shipPanel.GetComponent<ShipDetails>().movePoints.text = unit.MovementPoints.ToString()??"";
        shipPanel.GetComponent<ShipDetails>().maxHeat.text = unit.currentHeat.ToString() + "/" + unit.getHeatCapacity().ToString();
    }

    public void onUnitDeselected(object sender, System.EventArgs e)
    {
        if (shipPanel == null)
        {
            return;
        }
        shipPanel.SetActive(false);
    }
}
