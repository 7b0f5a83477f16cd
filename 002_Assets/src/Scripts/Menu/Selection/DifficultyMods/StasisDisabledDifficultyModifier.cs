// Destroyed ships do not go into stasis (DifficultyModManager.StasisDisabled).
public class StasisDisabledDifficultyModifier : DifficultyModifierBase
{
}
