/// <summary>
/// The predicted outcome on one unit: damage, shield and a true-damage flag, each set once in the
/// constructor.
/// </summary>
public class ProjectionStats
{
    public readonly int Damage;
    public readonly int Shield;
    public readonly BaseUnit Unit;
    public readonly bool TrueDamage;

    public ProjectionStats(int damage, BaseUnit unit, int shield=0, bool trueDamage=false)
    {
        Damage = damage;
        Shield = shield;
        Unit = unit;
        TrueDamage = trueDamage;
    }
}
