using PixelCrushers.DialogueSystem;

// An unlock bound to the level of the prefab's own faction (Dialogue variable named after the faction)
// instead of the account level.
public class VariableUnlock : Unlock {

	public int factionLevel;

	public string GetFaction () {
		Card card = GetComponent<Card> ();
		if (card != null) {
			return card.GetCardFaction ().ToString ();
		}
		ArtifactBase artifact = GetComponent<ArtifactBase> ();
		if (artifact != null) {
			return artifact.GetArtifactFaction ().ToString ();
		}
		return null;
	}

	public override bool IsUnlocked (UnlockArgs args = null) {
		if (DialogueLua.GetVariable ("unlock_all").asBool) {
			return true;
		}
		string faction = GetFaction ();
		if (args != null && args.useLevel) {
			if (args.faction == null || args.faction != faction) {
				return false;
			}
			return args.level >= factionLevel;
		}
		return faction != null && DialogueLua.GetVariable (faction).asInt >= factionLevel;
	}
}
