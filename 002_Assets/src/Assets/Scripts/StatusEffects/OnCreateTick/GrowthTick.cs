/*
 * Status effect whose Grow lengthens a chain of Snacke segments. If the affected unit has no next
 * segment, it spawns a tail on the cell from GetCellToUse, links it through prev, head and next,
 * and registers it on the grid. Otherwise it hands the growth to the last segment's
 * TailGrowAbility. Either way, the unit's attack AI then selects its next ability.
 */
using TbsFramework.Cells;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;

/// <summary>
/// Spawn a new body part behind last body part
/// </summary>
public class GrowthTick : BaseStatusEffect
{
    public GameObject tailPrefab;
    public GameObject tailPrefab2;
    public bool useSecondPrefab;

    public override void Start()
    {
        base.Start();
    }

    public void Grow(){
        
        // The first prefab is the default, and useSecondPrefab swaps in the second.
        GameObject tailUsed = tailPrefab;
        if (useSecondPrefab){
            tailUsed = tailPrefab2;
        }
        if (unit.GetComponent<Snacke>().next == null){
            //find a suitable cell
            Cell place = unit.GetComponent<Snacke>().GetCellToUse();
                GameObject targetUnit =
                    Object.Instantiate(tailUsed, place.transform.position, Quaternion.identity);
                targetUnit.transform.parent = this.cellGridManager.unitRoot.transform;
                // The unit's Cell is set to the same cell that AddUnit later registers it with.
                targetUnit.GetComponent<Unit>().Cell = place;
                
                //set previous segment of caster
                targetUnit.GetComponent<Snacke>().prev = unit.GetComponent<Snacke>();
                //set head for whole chain
                targetUnit.GetComponent<Snacke>().head = unit.GetComponent<Snacke>();
                //set next
                unit.GetComponent<Snacke>().next = targetUnit.GetComponent<Snacke>();

                this.cellGridManager.AddUnit(targetUnit.transform, place);
                //initialize effect
                targetUnit.GetComponent<Snacke>().initializeLaser();
        }
        else{
            //find next empty in chain and call grow ability
            Snacke searchEmpty = unit.GetComponent<Snacke>();
            // Follows next links to the final segment; for a chain head, A, B the loop stops at B.
            while (searchEmpty.next != null){
                searchEmpty = searchEmpty.next;
            }
            // The last segment's head is reset to this unit before its own TailGrowAbility.Grow is
            // called.
            searchEmpty.head = unit.GetComponent<Snacke>();
            searchEmpty.GetComponent<TailGrowAbility>().Grow();
        }

        // Runs after both branches, so each Grow call advances the AI by one ability.
        unit._attackAIAction.selectNextAbility();

        

    }
    public override void effectEnded()
    {
        base.effectEnded();
    }

    public override void turnEnded(object sender, System.EventArgs e)
    {
    }


}
