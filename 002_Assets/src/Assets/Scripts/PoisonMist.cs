/*
 * A radioactive cloud on one hex cell that stacks a RadioactiveTick status on units inside it.
 * Units are tracked through 2D trigger enter and exit, and entering adds 2 stacks at once. Each
 * counted turn end lowers the timer and adds 2 stacks to everyone still inside. The inside list is
 * saved and restored through the undo manager's events. Pointer events go to the cell, so the
 * cloud acts like its cell. When the timer runs out it unsubscribes, plays its Die animation and
 * detaches from the cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using TbsFramework.Units;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class PoisonMist : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, CellEffectInterface
{
	public GameObject poisonStatusPrefab;
	/// <summary>
	/// Turns the cloud remains, also shown on stacksCounter; addStacks raises it and counted turn
	/// ends lower it.
	/// </summary>
	public int effectForNumOfTurns;
	public TextMeshProUGUI stacksCounter;
	private CellGrid cellGridManager;
	private Animator anim;
	public Cell cell;
	/// <summary>
	/// Units in the trigger now, and a copy taken at the last undo save.
	/// </summary>
	List<Unit> currentUnitsInside = new List<Unit>();
	List<Unit> currentUnitsInsideSavedState = new List<Unit>();
	private bool isColliding;
	public TickManager tickManager;
	private EndTurnManager endTurnManager;

	public Collider2D mCollider;
	
	/// <summary>
	/// When set, the first counted turn end only lowers the timer and poisons nobody.
	/// </summary>
	public bool skipFirstTurn;
	
	private void Start()
	{
		endTurnManager = ReferenceManager.instance.endturnManager;
		cellGridManager = ReferenceManager.instance.cellGrid;
		tickManager = ReferenceManager.instance.tickManager;
		anim = GetComponent<Animator>();
		cellGridManager.TurnEnded += turnEnded;
		stacksCounter.text = effectForNumOfTurns.ToString();
		
		// If the cell refuses new effects, the cloud terminates at once instead of attaching.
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
	
	private void OnUndoNotPossibleState(object sender, EventArgs e)
	{
		// Clears the saved list one frame later, after undo is no longer possible.
		StartCoroutine(resetSavedState());
	}

	IEnumerator resetSavedState()
	{
		// Unity treats a plain yielded value as a one-frame wait.
		yield return 2;
		currentUnitsInsideSavedState = new List<Unit>();
	}
	
	private void OnUndoTrigered(object sender, System.EventArgs e)
	{
		// Undo restores the inside list from the last snapshot.
		currentUnitsInside = new List<Unit>(currentUnitsInsideSavedState);
	}
	
	private void OnSaveUndoState(object sender, System.EventArgs e)
	{
		currentUnitsInsideSavedState = new List<Unit>(currentUnitsInside);
	}
	
	/// <summary>
	/// Extending the cloud also poisons each unit inside right away, 2 stacks each.
	/// </summary>
	public void addStacks(int count)
	{
		effectForNumOfTurns+= count;
		stacksCounter.text = effectForNumOfTurns.ToString();
		
		foreach (Unit unit in currentUnitsInside)
		{
			if (unit != null)
			{
				addPoison(unit.gameObject);
			}
		}
	}

	public void turnEnded(object sender, EventArgs e)
	{
		// Turn ends with CurrentPlayerNumber 1 are ignored. With a timer of 2 and skipFirstTurn
		// set, the first counted end drops it to 1 without poisoning, and the second drops it to
		// 0, poisons and terminates.
		if (cellGridManager.CurrentPlayerNumber == 1)
		{
			return;
		}
		effectForNumOfTurns--;
		stacksCounter.text = effectForNumOfTurns.ToString();
		if (!skipFirstTurn)
		{
			foreach (Unit unit in currentUnitsInside)
			{
				if (unit != null)
				{
					addPoison(unit.gameObject);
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
		// The Die flag plays the exit animation, and removeEffect detaches the cloud from its
		// cell.
		anim.SetBool("Die", true);
		((HOMMHex)cell).removeEffect(this);
	}

	public void disableCollider()
	{
		mCollider.enabled = false;
	}

	public IEnumerator enableCollider()
	{
		yield return new WaitForSeconds(0.5f);
		mCollider.enabled = true;
	}
	
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (isColliding)
		{
			return;
		}
		
		if (col.GetComponent<Unit>() == null)
		{
			return;
		}
		
		// A unit still in the undo snapshot is taken off the snapshot once, and is neither tracked
		// nor poisoned on this entry.
		if (currentUnitsInsideSavedState.Contains(col.GetComponent<Unit>()))
		{
			currentUnitsInsideSavedState.Remove(col.GetComponent<Unit>());
			return;
		}
		
		currentUnitsInside.Add(col.GetComponent<Unit>());
		addPoison(col.gameObject);
	}
	
	private void OnTriggerExit2D(Collider2D col)
	{
		if (col.GetComponent<Unit>() == null)
		{
			return;
		}
		// Leaving stops further poisoning; stacks already given stay.
		currentUnitsInside.Remove(col.GetComponent<Unit>());
		appliedPoisonDuringIntermediate = null;
	}

	/// <summary>
	/// Reuses the unit's existing RadioactiveTick or adds one through tickManager, setting skipTurn
	/// on a new one, then adds 2 stacks.
	/// </summary>
	protected virtual void addPoison(GameObject target)
	{
		RadioactiveTick stat = target.GetComponentInChildren<RadioactiveTick>();
		tickManager = ReferenceManager.instance.tickManager;

		if (stat == null && target!=null && target.GetComponent<Unit>()!=null)
		{
			stat = (RadioactiveTick)tickManager.addStatus(target.GetComponent<Unit>(), "radioactivetick");
			stat.skipTurn = true;
		}
		stat.addStack(2);
	}
	
	private Unit appliedPoisonDuringIntermediate;

	private void Update()
	{
		isColliding = false;
	}
	
	 /// <summary>
	 /// Forwards the click to the cell with null data, so pressing the cloud acts like pressing the
	 /// cell.
	 /// </summary>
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
		 // Null only if Start never ran, so no subscriptions or cell link exist to undo.
		 if (cellGridManager == null)
		 {
			 return;
		 }
		 // Unregisters from the grid's mist list and the cell, then drops the undo subscriptions
		 // if the undo manager still exists.
		 cellGridManager.RemovePoisonMist(this);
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

	 /// <summary>
	 /// The cloud can be cleared as a cell effect, unlike StaticCloud.
	 /// </summary>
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
		 // Only deactivates the object; it isn't destroyed.
		 this.gameObject.SetActive(false);
	 }

	 public String getSpecialText()
	 {
		 return "";
	 }

	 public virtual string getKeywordID()
	 {
		 return "radioactivecloud";
	 }
}
