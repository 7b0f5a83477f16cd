/// <summary>
/// Kinds of unlock: a card, artifact, ship, boss reward or faction.
/// </summary>
public enum UnlockType {
    Card,
    Artifact,
    Ship,
    BossReward,
    Faction
}
