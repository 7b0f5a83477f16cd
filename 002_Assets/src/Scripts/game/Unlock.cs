using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

// Sits on every unlockable prefab (cards, artifacts, ships, factions, battle mods).
// Unlocked once the account level (Dialogue variable "account_level") reaches accountLevel,
// or always when "unlock_all" is set.
public class Unlock : MonoBehaviour {

	[Serializable]
	public class UnlockArgs {
		public bool useLevel;   // check against level instead of the saved one
		public int level;
		public string faction;  // Card.CardFaction name, or null

		public UnlockArgs (string faction) {
			this.faction = faction;
		}

		public UnlockArgs (bool useLevel, int level, string faction = null) {
			this.useLevel = useLevel;
			this.level = level;
			this.faction = faction;
		}
	}

	public int accountLevel;

	public virtual bool IsUnlocked (UnlockArgs args = null) {
		if (DialogueLua.GetVariable ("unlock_all").asBool) {
			return true;
		}
		int level = args != null && args.useLevel ? args.level : DialogueLua.GetVariable ("account_level").asInt;
		return level >= accountLevel;
	}
}
