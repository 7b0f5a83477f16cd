// Extra enemy waves per encounter.
public class EnemyWaveDifficultyModifier : DifficultyModifierBase, EnemyWaveModifierInterface
{
    public int extraWaves = 1;

    public int extraWave()
    {
        return extraWaves;
    }
}
