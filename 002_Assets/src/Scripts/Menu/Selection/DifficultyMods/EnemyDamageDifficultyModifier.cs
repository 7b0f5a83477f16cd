// Enemies deal more damage (a fraction added to each attack's damage).
public class EnemyDamageDifficultyModifier : DifficultyModifierBase, EnemyDamageModifierInterface
{
    public float damageIncrease = 0.2f;

    public float damageModifier()
    {
        return damageIncrease;
    }
}
