using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static UnityEngine.EventSystems.EventTrigger;

/// <summary>
/// Input action references for next, previous and current selection, assigned in the inspector.
/// </summary>
public class SelectionManager : MonoBehaviour
{


    [SerializeField]
    private InputActionReference selectNext;

    [SerializeField]
    private InputActionReference selectPrev;

    [SerializeField]
    private InputActionReference selectCurrent;
  


    // Start is called before the first frame update
    void Start()
    {


    }
    // Update is called once per frame
    void Update()
    {
     

    }



  

}
