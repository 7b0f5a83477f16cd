// Easy mode: ships may be repaired fully (DifficultyModManager.GetMaxRepairPercentageAllowed) and no other mod is taken.
public class EasyMode : DifficultyModifierBase
{
}
