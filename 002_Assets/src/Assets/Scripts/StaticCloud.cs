/*
 * A static cloud fixed to one hex cell that gives units an InterferenceTick. Start attaches it to
 * the cell and subscribes to unit additions and level load; once the level loads it also listens
 * for cell occupation. A unit added on the cell or moving onto it gets a tick with 1 stack if it
 * has none. A unit leaving the cell has its tick advanced once. The cloud isn't destroyable as an
 * effect, and endEffect does nothing.
 */
using TbsFramework.Cells;
using TbsFramework.HOMMExample;
using UnityEngine;


public class StaticCloud : MonoBehaviour, CellEffectInterface
{
	public GameManager gm;
	private PopupTextManager popupTextManager;
	private TickManager tickManager;
	public Cell cell;

	// Start is called before the first frame update
	private void Start()
	{
		popupTextManager = ReferenceManager.instance.popupTextManager;
		gm = ReferenceManager.instance.gameManager;
		tickManager = ReferenceManager.instance.tickManager;
		gm.LevelLoaded += LevelLoaded;
		gm.cellGridManager.UnitAdded += CellGridManagerOnUnitAdded;
		((HOMMHex)cell).addEffect(this, true);
	}

	private void CellGridManagerOnUnitAdded(object sender, TbsFramework.Units.UnitCreatedEventArgs e)
	{


		if (cell == null)
		{
			return;
		}
		// Any unit addition on the grid rescans this cell, and units already carrying a tick
		// aren't stacked again.
		foreach (var unit in cell.GetCurrentUnits())
		{
			if (unit != null && unit.GetComponent<TbsFramework.Units.Unit>() != null && unit.gameObject.GetComponentInChildren<InterferenceTick>() == null)
			{
				((InterferenceTick) tickManager.addStatus(unit,"interferencetick")).addStack(1);
			}
		}
	}

	public void LevelLoaded(object sender, System.EventArgs e)
	{
		gm.cellGridManager.CellOccupied += OnCellOccupied;
	}

	public void OnCellOccupied(object sender, CellOccupiedArgs args)
	{
		// Only moves that start or end on this cell count; a move that starts and ends on the same
		// cell is skipped below.
		if (args.origin != cell && args.destination != cell)
		{
			return;
		}

		if (args.unit == null)
		{
			return;
		}
		
		if (args.destination == args.origin)
		{
			return;
		}
		
		// Entering adds a tick with 1 stack only when the unit has none yet.
		if (args.destination == cell && args.unit.gameObject.GetComponentInChildren<InterferenceTick>() == null)
		{
			((InterferenceTick) tickManager.addStatus(args.unit,"interferencetick")).addStack(1);
		}

		// Leaving calls tick once on the unit's existing InterferenceTick.
		if (args.origin == cell)
		{
			var interferenceTick = args.unit.gameObject.GetComponentInChildren<InterferenceTick>();
			if (interferenceTick != null)
			{
				interferenceTick.tick();
			}
		}
	}

	public void endEffect()
	{
	}

	public bool destroyableEffect()
	{
		// Unlike PoisonMist, the cloud can't be cleared as a cell effect.
		return false;
	}

	public bool preventAddingEffects()
	{
		return false;
	}

	public virtual string getKeywordID()
	{
		return "staticcloud";
	}

	public string getSpecialText()
	{
		return "";
	}

	public void forceDestroy()
	{
		// Only deactivates the object, leaving its event subscriptions in place.
		this.gameObject.SetActive(false);
	}
}
