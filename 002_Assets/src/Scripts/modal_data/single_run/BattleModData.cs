/// <summary>
/// Serializable battle modifier with usage counters, a custom value and a permanence flag.
/// </summary>
[System.Serializable]
public class BattleModData
{
	public string name;
	public int numberOfBattles;
	public int numberOfRandomEncounters;
	public int numberOfWarpChoices;
	public int numberOfStores;
	public int numberOfCardStores;
	public int numberOfShipStores;
	public int customValue;
	public int numberOfUsages;
	public bool permenant;

	public BattleModData () {
		// The name starts empty rather than null.
		this.name = "";
	}
}
