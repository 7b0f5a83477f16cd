/*
 * Unlocks the Severed character once the Lua variable act4_boss_beaten is above zero. The check
 * runs once after save data is applied. Other code can also trigger it through unlockSevered,
 * using the reference this component registers in ReferenceManager on enable. Unlocking sets
 * severed_unlocked, so later calls do nothing.
 */
using System.Collections;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class SeveredUnlock : UnlockBase{

    protected void Awake (){

		SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
    }

    void OnDestroy() {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
    }

    protected void OnEnable()
    {
        // Registers this instance so other code can call unlockSevered through ReferenceManager.
        ReferenceManager.instance.severedUnlock = this;
    }

    protected  void SaveSystemOnsaveDataApplied (){
		SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
		if (ReferenceManager.instance.gameManager == null) {
			return;
		}
        if (!DialogueLua.GetVariable ("severed_unlocked").asBool) {
			if (!DialogueLua.GetVariable ("unlock_all").asBool) {
				if (conditionMet ()) {
					unlock ("severed");
				}
			}
		}
	}

    /// <summary>
    /// Unlike the save-data path, this ignores unlock_all and checks only severed_unlocked and the
    /// boss counter.
    /// </summary>
    public void unlockSevered()
    {
        if (!DialogueLua.GetVariable ("severed_unlocked").asBool) {
			if (conditionMet ()) {
				unlock ("severed");
			}
		}
    }

	private void GameManagerOnOnWin(object sender, System.EventArgs e)
	{
		if (this == null) {
			return;
		}
		StartCoroutine (checkAfterDelay ());
	}

	IEnumerator checkAfterDelay() {
		yield return new WaitForSeconds (1f);
		if(conditionMet()){
			unlock ("severed");
		}
	}

    protected override bool conditionMet ()
    {
		// Any positive count passes, such as 1 or 3, while 0 fails.
		if (DialogueLua.GetVariable ("act4_boss_beaten").asInt > 0) {
			return true;
		} else {
			return false;
		}
    }

    protected override void unlock (string character)
    {
		ReferenceManager.instance.achievementManager.TriggerSeveredUnlockedAchievement ();
		base.unlock (character);
		DialogueLua.SetVariable ("severed_unlocked", true);
		DialogueManager.ShowAlert (LocalHelper.GetNewCharacterUnlocked(PlayerManager.CharacterType.Severed));
		ReferenceManager.instance.gameManager.OnWin-= GameManagerOnOnWin;
    }
}
