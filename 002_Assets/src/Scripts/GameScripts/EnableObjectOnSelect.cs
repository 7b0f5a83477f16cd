/*
 * Shows the go object while this UI element is selected in the EventSystem and hides it on
 * deselect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EnableObjectOnSelect : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public GameObject go;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnSelect(BaseEventData eventData)
    {
        go.SetActive(true);

    }

    public void OnDeselect(BaseEventData eventData)
    {
        go.SetActive(false);


    }

}
