/// <summary>
/// Two kinds of level unlock: for the account or for a faction.
/// </summary>
public enum LevelUnlockType {
    Account,
    Faction
}
