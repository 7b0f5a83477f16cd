/*
 * Unlocks the Silo character when the player is down to exactly one ship unit in battle, outside
 * tutorial mode. It checks once after save data is applied. If the tutorial is finished, it also
 * checks on every unit destruction. Unlocking plays the silo_unlock conversation. When that
 * conversation ends, a backup ship is built from a prefab, inserted into the fleet data and
 * spawned as a playable unit.
 */
using TbsFramework.Units;
using TbsFramework.Units.UnitStates;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class SiloUnlock : UnlockBase{

	public GameObject siloBackupShip;

	protected void Awake (){

		SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
	}

	void OnDestroy() {
		SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
	}

	protected  void SaveSystemOnsaveDataApplied (){
		SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
		if (ReferenceManager.instance.gameManager == null) {
			return;
		}
		if (ReferenceManager.instance.gameManager.tutorialMode) {
			return;
		}
		if (!DialogueLua.GetVariable ("silo_unlocked").asBool) {
			if (!DialogueLua.GetVariable ("unlock_all").asBool) {
				if (conditionMet ()) {
					unlock ("silo");
				} else {
					if (DialogueLua.GetVariable ("finished_tut").asBool) {
						// Without the finished_tut flag no listener is added, so only the
						// load-time check can unlock.
						ReferenceManager.instance.gameManager.OnUnitDestroyed += OnUnitDestroyed;
					}
				}
			}
		}
	}

	private void OnUnitDestroyed(object sender, System.EventArgs e)
	{
		if (this == null) {
			return;
		}
		if (ReferenceManager.instance.gameManager == null) {
			return;
		}
		if (ReferenceManager.instance.gameManager.tutorialMode) {
			return;
		}
		if(conditionMet()){
			unlock ("silo");
		}
	}

	protected override bool conditionMet ()
	{
		// Exactly one unit is required: with two left, losing one gives 1 and passes, while losing
		// the last gives 0 and fails.
		return ReferenceManager.instance.cellGrid.GetPlayerShipUnits().Count == 1;
	}

	protected override void unlock (string character)
	{
		base.unlock (character);
		ReferenceManager.instance.achievementManager.TriggerSiloUnlockedAchievement ();
		DialogueLua.SetVariable ("silo_unlocked", true);
		DialogueManager.ShowAlert (LocalHelper.GetNewCharacterUnlocked(PlayerManager.CharacterType.Silo));
		ReferenceManager.instance.gameManager.OnUnitDestroyed -= OnUnitDestroyed;
		DialogueManager.StartConversation ("silo_unlock", gameObject.transform);
	}

	public void OnConversationStart(Transform actor)
	{
	}
	/// <summary>
	/// Handles the end of a conversation whose actor is this object, as in the silo_unlock
	/// conversation started by unlock.
	/// </summary>
	public void OnConversationEnd(Transform actor)
	{
		ShipManager shipManager = ReferenceManager.instance.shipManager;
		BaseShip siloBackupShip = ObjectGeneration.findInList<BaseShip> (shipManager.shipPrefabs, "silo_unlock").GetComponent<BaseShip>();
		ShipManager.ShipDetails newShipDetails = shipManager.shipDetailsByPrefab (siloBackupShip);
		shipManager.ApplyTierStacking (newShipDetails, siloBackupShip, true);
		// Finds the index of the first ship named payload, or the list length if there is none.
		// For [a, payload, b], i is 1, so the new ship goes just before payload.
		int i = 0;
		foreach (ShipData ship in shipManager.shipData) {
			if (ship.shipName == "payload") {
				break;
			}
			i++;
		}
		ShipData newShip = shipManager.shipDataByShipDetails (newShipDetails);
		shipManager.shipData.Insert (i, newShip);
		// The save ID records the list position used for the insert.
		newShipDetails.shipSaveID = i;
		Unit unit = shipManager.CreateShipInstanceInBattle("silo_unlock", newShip,  newShipDetails).GetComponent<Unit>();
		// The unit is initialized, started and set to its normal state before being registered
		// with the grid as playable.
		unit.Initialize();
		unit.OnTurnStart();
		unit.SetState(new UnitStateNormal(unit));
		ReferenceManager.instance.cellGrid.AddToPlayableUnit(unit);
	}
}
