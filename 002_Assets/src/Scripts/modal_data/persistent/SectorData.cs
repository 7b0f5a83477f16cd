/*
 * Serializable description of one map sector: its point type, facilities and factions, a hop
 * counter, and flags for its modifiers and rewards.
 */
using System.Collections.Generic;
[System.Serializable]
public class SectorData
{
	public WarmholeManager.MapPointType mapPointType;
	/// <summary>
	/// Both lists start empty rather than null, so items can be added right after construction.
	/// </summary>
	public List<WarmholeManager.MapPointType> facilities = new List<WarmholeManager.MapPointType> ();
	public bool increasedCorruption;
	public bool reducedCorruption;
	public bool increasedCredit;
	public bool artifactGuaranteed;
	public bool ritualCardReward;
	public bool shipReward;
	public bool rareCardReward;
	public bool diceReward;
	public bool reducedCredit;
	public bool smallSector;
	public bool bigSector;
	public bool increasedRift;
	public bool repairShips;
	public int hopsCounter;
	public bool hiddenFaction;
	public bool preRandomEncounter;
	public bool postRandomEncounter;
	public List<Card.CardFaction> factions = new List<Card.CardFaction> ();
}
