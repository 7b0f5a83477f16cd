// the cards, artifacts and status effects name it unqualified, also where they do not import TbsFramework.Units
global using AttackType = TbsFramework.Units.AttackType;

namespace TbsFramework.Units
{
    // what dealt the damage: modifiers and defenses react to some kinds only
    public enum AttackType
    {
        OTHER,
        LASER,
        PLASMA,
        MISSILE,
        CANON,
        ELDRITCH,
        MINE,
        COLLISION,
        ENVIRONMENTAL,
        CHARGE,
        EXPIRY,
        MADNESS,
        SPAWN_PORTAL,
        OVERHEAT,
        RADIOACTIVE,
        ARTIFACT_PROJECTILE
    }
}
