// Enemies spawn with more health (a fraction added to their health).
public class EnemyHealthDifficultyModifier : DifficultyModifierBase, EnemyHealthModifierInterface
{
    public float healthIncrease = 0.2f;

    public float healthModifier()
    {
        return healthIncrease;
    }
}
