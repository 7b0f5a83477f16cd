/*
 * Unlocks the Bound character once the player holds at least 666 credits. The check runs once
 * after save data is applied, and after that on every credit change until it succeeds. A recheck
 * one second later must also pass before unlocking. Unlocking sets the Lua flag, raises the
 * achievement and alert, and drops the credit subscription.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class BoundUnlock : UnlockBase, IDataPersistence{

	protected void Awake (){

		SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
	}

	void OnDestroy() {
		SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
	}
	protected  void SaveSystemOnsaveDataApplied (){
		// Unsubscribes first so this check runs only on the first save-data application.
		SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
		if (!DialogueLua.GetVariable ("bound_unlocked").asBool) {
			if (!DialogueLua.GetVariable ("unlock_all").asBool) {
				if (conditionMet ()) {
					StartCoroutine (checkAfterDelay ());
				} else {
					ReferenceManager.instance.playerManager.onCreditChange += OnCreditChange;
				}
			}
		}
	}

	void OnCreditChange (object sender, CreditChangeArgs e)
	{
		// Unity reports a destroyed component as null, and the credit event can still fire after
		// this object is gone.
		if (this == null) {
			return;
		}
		if (conditionMet ()) {
			StartCoroutine (checkAfterDelay ());
		}

	}

	protected override bool conditionMet ()
	{
		// The test is inclusive: 665 credits fails, 666 passes.
		if (ReferenceManager.instance.playerManager.getCredit () >= 666) {
			return true;
		} else {
			return false;
		}
	}

	System.Collections.IEnumerator checkAfterDelay() {
		yield return new WaitForSeconds (1f);
		if(conditionMet()){
			unlock ("bound");
		}
	}

	protected override void unlock (string character)
	{
		ReferenceManager.instance.achievementManager.TriggerBoundUnlockedAchievement ();
		base.unlock (character);
		DialogueLua.SetVariable ("bound_unlocked", true);
		DialogueManager.ShowAlert (LocalHelper.GetNewCharacterUnlocked (PlayerManager.CharacterType.Bound));
		ReferenceManager.instance.playerManager.onCreditChange -= OnCreditChange;
	}
	public void LoadData(GameData data)
	{
	}
	public void SaveData(GameData data)
	{
	}
	public int LoadPriority()
	{
		return 0;
	}
}
