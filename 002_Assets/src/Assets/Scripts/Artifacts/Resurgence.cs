/*
 * Saves the owning unit once. The first call for that unit restores its armor to maximum, marks
 * the artifact used and returns false; every other call returns true.
 */
using TbsFramework.Units;

public class Resurgence : ArtifactBase, Destroyable
{
    private bool used;

    public override void Initialize()
    {
        base.Initialize();
    }

    public bool NoTimeToDie(Unit impactedUnit, bool forcedStasis = false)
    {
        if (isActive() == false || used || impactedUnit != unit)
        {
            return true;
        }

        logger.Info("From the ashes you shall rise..!");
        unit.currentArmor = unit.maxArmor;
        used = true;
        popupName();
        return false;
    }
}
