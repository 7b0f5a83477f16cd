/*
 * Unlocks the Echo character when a boss sector is won while the fleet holds a ship named
 * derelictship. After save data is applied, it checks the sector type, the unlock flags and the
 * fleet. Only then does it listen for the game manager's win event. On a win it rechecks the fleet
 * before unlocking and unsubscribing.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class EchoUnlock : UnlockBase{

	protected void Awake (){

		SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
	}

	void OnDestroy() {
		SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
	}

	protected  void SaveSystemOnsaveDataApplied (){
		SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
		// Scenes without a game manager have no sector to inspect, so the check is skipped.
		if (ReferenceManager.instance.gameManager == null) {
			return;
		}
		if (ReferenceManager.instance.gameManager.sectorData.mapPointType != WarmholeManager.MapPointType.Boss) {
			return;
		}
		if (!DialogueLua.GetVariable ("echo_unlocked").asBool) {
			if (!DialogueLua.GetVariable ("unlock_all").asBool) {
				bool hasArtifact = false;
				foreach (ShipData ship in ReferenceManager.instance.shipManager.shipData) {
					if (ship.shipName == "derelictship") {
						hasArtifact = true;
					}
				}
				// Without that ship at load time, no win listener is added for this sector.
				if (hasArtifact) {
					ReferenceManager.instance.gameManager.OnWin+= GameManagerOnOnWin;
				}
			}
		}
	}

	private void GameManagerOnOnWin (object sender, System.EventArgs e)
	{
		if (this == null) {
			return;
		}
		// Rechecked at win time because the fleet list can change between load and the win.
		if(conditionMet()){
			unlock ("echo");
		}
	}

    protected override bool conditionMet ()
    {
		bool hasArtifact = false;
		foreach (ShipData ship in ReferenceManager.instance.shipManager.shipData) {
			if (ship.shipName == "derelictship") {
				hasArtifact = true;
			}
		}
		return hasArtifact;
    }

    protected override void unlock (string character)
    {
		ReferenceManager.instance.achievementManager.TriggerEchoUnlockedAchievement ();
		base.unlock (character);
		DialogueLua.SetVariable ("echo_unlocked", true);
		DialogueManager.ShowAlert (LocalHelper.GetNewCharacterUnlocked(PlayerManager.CharacterType.Echo));
		ReferenceManager.instance.gameManager.OnWin-= GameManagerOnOnWin;
    }
}
