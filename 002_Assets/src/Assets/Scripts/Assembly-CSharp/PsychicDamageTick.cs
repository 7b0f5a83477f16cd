using System;
using TbsFramework.Units;

/// <summary>
/// Psychic charge held by a monster: the stacks are the damage of its next psychic blast, which spends them
/// (PsychicDamageAbility). The charge does not fade with the turns.
/// </summary>
public class PsychicDamageTick : BaseStatusEffect
{
    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
    }

    public override void tick()
    {
        // kept until the blast is fired
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        // do not remove at the end of turn
    }
}
