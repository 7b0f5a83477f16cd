using PixelCrushers.DialogueSystem;

// An unlock held in one Dialogue bool variable, such as "silo_unlocked" (set by SiloUnlock, BoundUnlock...).
// No variable: unlocked from the start.
public class BoolUnlock : Unlock {

	public string variableName;

	public override bool IsUnlocked (UnlockArgs args = null) {
		if (string.IsNullOrEmpty (variableName)) {
			return true;
		}
		if (DialogueLua.GetVariable ("unlock_all").asBool) {
			return true;
		}
		return DialogueLua.GetVariable (variableName).asBool;
	}
}
