using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// A cloud of corruption left on a cell by the corruption ball and the toad's jump: the twin of PoisonMist,
/// whose units gain corruption instead of radiation.
/// </summary>
public class CorruptionMist : PoisonMist
{
	public int corruptionStacks = 2;
	// the player whose units spawned the mist
	public int instPlayerNumber;

	protected override void addPoison(GameObject target)
	{
		if (target == null || target.GetComponent<Unit>() == null)
		{
			return;
		}
		CorruptionTick stat = target.GetComponentInChildren<CorruptionTick>();
		if (stat == null)
		{
			stat = (CorruptionTick)ReferenceManager.instance.tickManager.addStatus(target.GetComponent<Unit>(), "corruptiontick");
		}
		stat.addStack(corruptionStacks);
	}

	public override string getKeywordID()
	{
		return "corruptionmist";
	}
}
