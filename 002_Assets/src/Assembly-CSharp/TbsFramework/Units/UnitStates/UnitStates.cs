/*
 * Each concrete state only forwards Apply to one marking call on the unit given to its
 * constructor; a caller picks a look by building the matching state and calling Apply.
 */
namespace TbsFramework.Units.UnitStates
{
    /// <summary>
    /// The look of a unit in the turn: Apply shows it through the unit's MarkAs methods.
    /// </summary>
    public abstract class UnitState
    {
        protected Unit _unit;

        protected UnitState(Unit unit)
        {
            _unit = unit;
        }

        public abstract void Apply();
    }

    public class UnitStateNormal : UnitState
    {
        public UnitStateNormal(Unit unit) : base(unit)
        {
        }

        public override void Apply()
        {
            // The normal look carries no marking, so any earlier mark is cleared.
            _unit.UnMark();
        }
    }

    public class UnitStateMarkedAsFriendly : UnitState
    {
        public UnitStateMarkedAsFriendly(Unit unit) : base(unit)
        {
        }

        public override void Apply()
        {
            _unit.MarkAsFriendly();
        }
    }

    public class UnitStateMarkedAsSelected : UnitState
    {
        public UnitStateMarkedAsSelected(Unit unit) : base(unit)
        {
        }

        public override void Apply()
        {
            _unit.MarkAsSelected();
        }
    }
}
