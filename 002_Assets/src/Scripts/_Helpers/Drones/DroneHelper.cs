/*
 * Static, stateless helpers that check, count and clear the drones on a unit by searching its
 * object and children for four drone tick component types: shield, attack, cooling and explosive.
 * Each lookup uses only the first component of a type that GetComponentInChildren finds. The check
 * and the count only read; the removal flags each drone instance to fizzle out and then strips
 * that tick's stacks.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

public class DroneHelper
{
	/// <summary>
	/// Returns on the first tick type found, checked in shield, attack, cooling, explosive order;
	/// false only when none of the four is present.
	/// </summary>
	public static bool ShipHasDrones(Unit unit)
	{
		if (unit.gameObject.GetComponentInChildren<ShieldDroneTick>() != null)
		{
			return true;
		}

		if (unit.gameObject.GetComponentInChildren<AttackDroneTick>() != null)
		{
			return true;
		}

		if (unit.gameObject.GetComponentInChildren<CoolingDroneTick>() != null)
		{
			return true;
		}

		if (unit.gameObject.GetComponentInChildren<ExplosiveDroneTick>() != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sums the stack field of each tick present; for example a shield stack of 2 plus an attack
	/// stack of 1 with no other ticks gives 3, and a unit with no ticks gives 0.
	/// </summary>
	public static int GetNumberOfDronesOnShip(Unit unit)
	{
		int droneCount = 0;

		ShieldDroneTick shieldDroneTick = unit.gameObject.GetComponentInChildren<ShieldDroneTick>();
		if (shieldDroneTick != null)
		{
			droneCount = droneCount + shieldDroneTick.stack;
		}

		AttackDroneTick attackDroneTick = unit.gameObject.GetComponentInChildren<AttackDroneTick>();
		if (attackDroneTick != null)
		{
			droneCount = droneCount + attackDroneTick.stack;
		}

		CoolingDroneTick coolingDroneTick = unit.gameObject.GetComponentInChildren<CoolingDroneTick>();
		if (coolingDroneTick != null)
		{
			droneCount = droneCount + coolingDroneTick.stack;
		}

		ExplosiveDroneTick explosiveDroneTick = unit.gameObject.GetComponentInChildren<ExplosiveDroneTick>();
		if (explosiveDroneTick != null)
		{
			droneCount = droneCount + explosiveDroneTick.stack;
		}

		return droneCount;
	}


	/// <summary>
	/// Each tick type is handled on its own, and types the unit lacks are skipped.
	/// </summary>
	public static void RemoveAllDronesOnShip(Unit unit)
	{
		ShieldDroneTick shieldDroneTick = unit.gameObject.GetComponentInChildren<ShieldDroneTick>();
		// The tick's current stack value is later passed to removeStack, asking it to remove every
		// stack it holds.
		if (shieldDroneTick != null)
		{
			//destroy drones firsts
			foreach (GameObject droneInst in shieldDroneTick.droneInsts)
			{
				// Unity's overloaded null check also skips drone objects already destroyed, so
				// GetComponent is called only on live instances.
				if (droneInst != null)
				{
					// Drones are only flagged here, not destroyed, and this happens before the
					// stacks are removed.
					droneInst.GetComponent<DroneBaseController>().fizzleOutMode = true;
				}
			}

			//remove all stacks
			shieldDroneTick.removeStack(shieldDroneTick.stack);
		}

		AttackDroneTick attackDroneTick = unit.gameObject.GetComponentInChildren<AttackDroneTick>();
		if (attackDroneTick != null)
		{
			//destroy drones firsts
			foreach (GameObject droneInst in attackDroneTick.droneInsts)
			{
				if (droneInst != null)
				{
					droneInst.GetComponent<DroneBaseController>().fizzleOutMode = true;
				}
			}

			//remove all stacks
			attackDroneTick.removeStack(attackDroneTick.stack);
		}

		CoolingDroneTick coolingDroneTick = unit.gameObject.GetComponentInChildren<CoolingDroneTick>();
		if (coolingDroneTick != null)
		{
			//destroy drones firsts
			foreach (GameObject droneInst in coolingDroneTick.droneInsts)
			{
				if (droneInst != null)
				{
					droneInst.GetComponent<DroneBaseController>().fizzleOutMode = true;
				}
			}

			//remove all stacks
			coolingDroneTick.removeStack(coolingDroneTick.stack);
		}

		ExplosiveDroneTick explosiveDroneTick = unit.gameObject.GetComponentInChildren<ExplosiveDroneTick>();
		if (explosiveDroneTick != null)
		{
			//destroy drones firsts
			foreach (GameObject droneInst in explosiveDroneTick.droneInsts)
			{
				if (droneInst != null)
				{
					droneInst.GetComponent<DroneBaseController>().fizzleOutMode = true;
				}
			}

			//remove all stacks
			explosiveDroneTick.removeStack(explosiveDroneTick.stack);
		}
	}
}
