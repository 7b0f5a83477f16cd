// One more enraged enemy joins the encounters (EncounterScript asks DifficultyModManager.MoreEnragedEnemiesEnabled).
public class EnragedDifficultyModifier : DifficultyModifierBase
{
}
