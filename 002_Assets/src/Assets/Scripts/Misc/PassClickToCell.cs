/*
 * Forwards pointer down, enter and exit events received by this object to the linked unit's cell,
 * so interacting with the unit acts like interacting with its cell. Each handler does nothing
 * while the unit has no cell, and the unit field must be assigned.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TbsFramework.Units;

public class PassClickToCell : UnityEngine.MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerExitHandler, IPointerEnterHandler
{
    public Unit unit;

    // Start is called before the first frame update
    private void Start()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (unit.Cell == null)
        {
            return;
        }
        unit.Cell.OnPointerDown(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (unit.Cell == null)
        {
            return;
        }
        unit.Cell.OnPointerExit(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (unit.Cell == null)
        {
            return;
        }
        unit.Cell.OnPointerEnter(eventData);
    }
}
