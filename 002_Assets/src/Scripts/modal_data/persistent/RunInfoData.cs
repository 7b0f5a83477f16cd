/*
 * Serializable run statistics plus the encounter records for each act.
 */
using System.Collections.Generic;

[System.Serializable]
public class RunInfoData
{
	public List<ActEncounters> ActsEncountersList;
	public int numberOfEnemiesKilled;
	public int actsCleared;
	public int riftsCleared;
	public int creditGained;
	public int shipsLost;
	public int encountersCleared;
}

[System.Serializable]
public class ActEncounters
{
	public int act;
    public Level level_1;
    public Level level_2;
    public Level level_3;
    public Level rift;
    public Level boss;
    /// <summary>
    /// Only the act number is set here; the five encounter slots keep their defaults until
    /// assigned.
    /// </summary>
    public ActEncounters(int act){
		this.act = act;
    }
}
