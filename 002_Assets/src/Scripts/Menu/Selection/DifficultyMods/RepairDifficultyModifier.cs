using UnityEngine;

// Lowers how much of a ship's armor may be repaired between battles (default without it: half).
public class RepairDifficultyModifier : DifficultyModifierBase
{
    [Range(0f, 1f)]
    public float maxRepairPercentage = 0.25f;

    public float MaxRepairPercentageAllowed()
    {
        return maxRepairPercentage;
    }
}
