using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using TMPro;
using UnityEngine;


/// <summary>
/// Keeps one snake segment tied to the segment before it. When that segment is destroyed, this one
/// turns into a new head after a delay.
/// </summary>
public class PromoteTailToHead : MonoBehaviour
{
    public Snacke unit;
    public GameObject headPrefab;

    void Start()
    {
        //listening for previous segment destruction
        if (unit.prev!=null)
            unit.prev.UnitDestroyed += PrevOnUnitDestroyed;

        unit.UnitDestroyed += OnUnitDestroyed;

        //listen to when self gets knockedback
        unit.UnitKnockedBack += UnitOnUnitMoved;
    }

    

    void OnDestroy()
    {
        if (unit.prev!=null)
            unit.prev.UnitDestroyed -= PrevOnUnitDestroyed;
        unit.UnitDestroyed -= OnUnitDestroyed;
        unit.UnitKnockedBack -= UnitOnUnitMoved;
    }

    private void UnitOnUnitMoved(object sender, MovementEventArgs e)
    {
        // Segments at zero armor or less skip the distance check entirely.
        if (unit.currentArmor <= 0)
            return;
        //self destruct when this segment gets knocked too far from the previous one
        if (unit.prev!=null && unit.prev.Cell.GetDistance(unit.Cell) > 1)
        {
            unit.selfDestruct();
        }
            
    }

    private void OnUnitDestroyed(object sender, AttackEventArgs e)
    {
        unit.UnitDestroyed -= OnUnitDestroyed;

        if (unit.prev != null)
        {
            // Once this segment is gone, the previous segment is now the last one, so it switches
            // to the tail animation.
            unit.prev.unitSprite.gameObject.GetComponent<Animator>().SetBool("Tail",true);
        }
    }


    private void PrevOnUnitDestroyed(object sender, AttackEventArgs e)
    {
        // Unity's null check. The event can arrive after this component has been destroyed, and
        // starting a coroutine on it would then fail.
        if (this == null)
            return;
        unit.prev.UnitDestroyed -= PrevOnUnitDestroyed;

        StartCoroutine(unitDestoryedSeq());
    }


    public IEnumerator unitDestoryedSeq()
    {
        yield return new WaitForSeconds(1.5f);

        // A segment with exactly zero armor still splits, because the check is >= 0.
        if (unit!=null)
        if (unit.currentArmor >= 0)
        {
            SoundEffectManager.instance.snekSplit();
            GameManager gameManager = ReferenceManager.instance.gameManager;
            var unitCopy = Instantiate(headPrefab, unit.Cell.transform.position, new Quaternion(0, 0, 0, 1));
            Snacke unitScript = unitCopy.GetComponent<Snacke>();

            unitCopy.transform.parent = gameManager.cellGridManager.unitRoot.transform;
            unitScript.next = unit.next;
            //set the armor and shield values:
            unitScript.currentShield = unit.head.maxShield / 3;
            unitScript.maxShield = unit.head.maxShield / 3;
            unitScript.maxArmor = Mathf.Max(unit.head.maxArmor / 3,1);
            unitScript.currentArmor = Mathf.Max(unit.head.currentArmor / 3,1);

            //syncronize facing direction
            unitScript.unitOrientation.transform.localRotation = unit.unitOrientation.transform.localRotation;

            //add head unit to the grd
            gameManager.cellGridManager.AddUnit(unitCopy.GetComponent<Transform>(), unit.Cell, null);
            //correctly assign the cell ONLY AFTER this unit's cell has been assigned
            unitCopy.GetComponent<Unit>().Cell = unit.Cell;
            
            // The new head keeps the segments that already follow it, so its SpawnTailGenerator
            // stays off.
            unitCopy.GetComponent<SpawnTailGenerator>().enabled = false;

            
            //assign unit as previous segment to the next segment
            if (unit.next != null)
            {
                //remove the handler so that the unit's head is not transfered to the next segment
                unit.UnitDestroyed -= unit.next.gameObject.GetComponent<PromoteTailToHead>().PrevOnUnitDestroyed;

                // This relinks the next segment to the new head. After this, destroying the old
                // unit no longer promotes that segment.
                unit.next.prev = unitScript;

                //DIRTY WAY TO RESET THE LASER FOR THE NEW HEAD
                unit.next.initializeLaser();
            }

            // set the new head as the head to all following segments
            Snacke nextSegment = unitScript.next;
            // Walks the rest of the chain so that every following segment points at the new head,
            // not the destroyed one.
            while (nextSegment != null)
            {
                nextSegment.head = unitScript;
                nextSegment = nextSegment.next;
            }


            //prevent the tile being deleted from the grid after the transition;
            unit.doNotResetCellTakenOnDestroy = true;

            //destroy the segment
            Destroy(gameObject);
        }

    }

    
    void Update()
    {
      
    }
}
