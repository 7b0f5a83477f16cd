/*
 * Serializable per-run ship state: its stats, its artifacts and a tier that defaults to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShipData 
{
	/// <summary>
	/// The unlockers identify ships by this name, such as derelictship and payload.
	/// </summary>
	public string shipName;
	public string shipDisplayName;
	public int currentArmor;
	public int currentShield;
	public int maxArmor;
	public int maxShield;
	public int heatCapacity;
	public int heatCooldownRate;
	public float movementRange;
	public int maxArtifactSlots;
	public List<ArtifactData> artifacts;
	public int tier = 1;
}
