using TbsFramework.Grid;
using TbsFramework.Units.Abilities;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The pointer enter and exit handlers currently do nothing.
/// </summary>
public class NextAbilityIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public EliteAttack eliteAttack;
    public CellGrid cellGrid;
    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any inspector value with the grid from ReferenceManager.
        cellGrid = ReferenceManager.instance.cellGrid;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
       
    }
    public void OnPointerExit(PointerEventData eventData)
    {
     
    }
}
