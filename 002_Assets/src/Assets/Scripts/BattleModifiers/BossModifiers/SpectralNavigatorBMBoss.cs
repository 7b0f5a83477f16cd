/*
 * In battle, lets any unit move after attacking and blinks the slot 1.2 seconds after each
 * unitCanMove query.
 */
using TbsFramework.Units;

public class SpectralNavigatorBMBoss : BattleModifierBase, UnitCanMoveAfterAttackInterface
{
    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public bool unitCanMove(Unit unit)
    {
        Invoke("blink", 1.2f);
        return true;
    }
}
