using System;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A cloud of corruption left on a cell by the corruption ball and the toad's jump: the units inside gain
/// corruption when they enter it and at the end of each turn of the side that did not spawn it, for as many
/// turns as its stacks. The twin of PoisonMist, with corruption instead of radiation.
/// </summary>
public class CorruptionMist : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, CellEffectInterface
{
	public int effectForNumOfTurns = 2;
	public int corruptionStacks = 2;
	public TextMeshProUGUI stacksCounter;
	public Cell cell;
	public bool skipFirstTurn;
	// the player whose units spawned the mist: its turn ends do not count
	public int instPlayerNumber;
	public Collider2D mCollider;

	private CellGrid cellGridManager;
	private TickManager tickManager;
	private Animator anim;
	private List<Unit> currentUnitsInside = new List<Unit>();
	private List<Unit> currentUnitsInsideSavedState = new List<Unit>();

	private void Start()
	{
		cellGridManager = ReferenceManager.instance.cellGrid;
		tickManager = ReferenceManager.instance.tickManager;
		anim = GetComponent<Animator>();
		cellGridManager.TurnEnded += turnEnded;
		updateCounter();

		if (((HOMMHex)cell).preventAddingCellEffects())
		{
			terminate();
		}
		else
		{
			((HOMMHex)cell).addEffect(this, true);
		}

		ReferenceManager.instance.undoManager.OnSaveUndoState += OnSaveUndoState;
		ReferenceManager.instance.undoManager.OnUndoTrigered += OnUndoTrigered;
		ReferenceManager.instance.undoManager.OnUndoNotPossibleState += OnUndoNotPossibleState;
	}

	private void updateCounter()
	{
		if (stacksCounter != null)
		{
			stacksCounter.text = effectForNumOfTurns.ToString();
		}
	}

	private void OnUndoNotPossibleState(object sender, EventArgs e)
	{
		StartCoroutine(resetSavedState());
	}

	IEnumerator resetSavedState()
	{
		yield return 2;
		currentUnitsInsideSavedState = new List<Unit>();
	}

	private void OnUndoTrigered(object sender, EventArgs e)
	{
		currentUnitsInside = new List<Unit>(currentUnitsInsideSavedState);
	}

	private void OnSaveUndoState(object sender, EventArgs e)
	{
		currentUnitsInsideSavedState = new List<Unit>(currentUnitsInside);
	}

	// a new cloud on the same cell adds its turns to this one
	public void addStacks(int count)
	{
		effectForNumOfTurns += count;
		updateCounter();

		foreach (Unit unit in currentUnitsInside)
		{
			if (unit != null)
			{
				addCorruption(unit.gameObject);
			}
		}
	}

	public void turnEnded(object sender, EventArgs e)
	{
		if (cellGridManager.CurrentPlayerNumber == instPlayerNumber)
		{
			return;
		}
		effectForNumOfTurns--;
		updateCounter();
		if (!skipFirstTurn)
		{
			foreach (Unit unit in currentUnitsInside)
			{
				if (unit != null)
				{
					addCorruption(unit.gameObject);
				}
			}
		}
		else
		{
			skipFirstTurn = false;
		}

		if (effectForNumOfTurns <= 0)
		{
			terminate();
		}
	}

	public void terminate()
	{
		cellGridManager.TurnEnded -= turnEnded;
		if (anim != null)
		{
			anim.SetBool("Die", true);
		}
		((HOMMHex)cell).removeEffect(this);
		Destroy(gameObject, 1f);
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		Unit unit = col.GetComponent<Unit>();
		if (unit == null)
		{
			return;
		}
		if (currentUnitsInsideSavedState.Contains(unit))
		{
			currentUnitsInsideSavedState.Remove(unit);
			return;
		}
		currentUnitsInside.Add(unit);
		addCorruption(col.gameObject);
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		Unit unit = col.GetComponent<Unit>();
		if (unit == null)
		{
			return;
		}
		currentUnitsInside.Remove(unit);
	}

	void addCorruption(GameObject target)
	{
		if (target == null || target.GetComponent<Unit>() == null)
		{
			return;
		}
		CorruptionTick stat = target.GetComponentInChildren<CorruptionTick>();
		tickManager = ReferenceManager.instance.tickManager;
		if (stat == null)
		{
			stat = (CorruptionTick)tickManager.addStatus(target.GetComponent<Unit>(), "corruptiontick");
		}
		stat.addStack(corruptionStacks);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		cell.OnPointerDown(null);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		cell.OnPointerEnter(null);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		cell.OnPointerExit(null);
	}

	private void OnDestroy()
	{
		if (cellGridManager == null)
		{
			return;
		}
		cellGridManager.TurnEnded -= turnEnded;
		((HOMMHex)cell).removeEffect(this);

		if (ReferenceManager.instance.undoManager != null)
		{
			ReferenceManager.instance.undoManager.OnSaveUndoState -= OnSaveUndoState;
			ReferenceManager.instance.undoManager.OnUndoTrigered -= OnUndoTrigered;
			ReferenceManager.instance.undoManager.OnUndoNotPossibleState -= OnUndoNotPossibleState;
		}
	}

	public void endEffect()
	{
		terminate();
	}

	public bool destroyableEffect()
	{
		return true;
	}

	public bool preventAddingEffects()
	{
		return false;
	}

	public void forceDestroy()
	{
		gameObject.SetActive(false);
	}

	public string getSpecialText()
	{
		return "";
	}

	public virtual string getKeywordID()
	{
		return "corruptionmist";
	}
}
