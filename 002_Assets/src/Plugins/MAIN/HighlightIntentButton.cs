/*
 * While the bound input action is held, shows the target line of every unit from the grid's
 * GetPlayerEnemyUnits and, after 0.75 s, reveals the order number of each unit in selectOrder one
 * by one; releasing stops that sequence and hides the lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.UI;

public class HighlightIntentButton : MonoBehaviour
{
    [SerializeField]
    private InputActionReference inputAction;
    private bool buttonHeld = false;

    private IEnumerator seqInst = null;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnEnable()
    {
        // The action is enabled here so its callbacks fire without any other component enabling
        // it.
        inputAction.action.Enable();
        inputAction.action.performed += ActionOnperformed;
        inputAction.action.canceled += ActionOncanceled; ;
        buttonHeld = false;
    }

    private void ActionOncanceled(InputAction.CallbackContext obj)
    {
        StopCoroutine(seqInst);
        var unitList = ReferenceManager.instance.cellGrid.GetPlayerEnemyUnits();
        foreach (var data in unitList)
        {
            data.gameObject.GetComponent<DeclareTargetIntent>().hideLine();
        }
        buttonHeld = false;
    }

    private void ActionOnperformed(InputAction.CallbackContext obj)
    {
        // The coroutine instance is kept so the release handler can stop this exact run.
        seqInst = seq();
        StartCoroutine(seqInst);
        var unitList = ReferenceManager.instance.cellGrid.GetPlayerEnemyUnits();
        foreach(var data in unitList)
        {
            data.gameObject.GetComponent<DeclareTargetIntent>().showLine(false);
        }
        buttonHeld = true;
    }

    IEnumerator seq()
    {
        yield return new WaitForSeconds(0.75f);
        // show order numbers
        foreach (var data in ReferenceManager.instance.unitSelection.selectOrder)
        {
            // Empty entries in selectOrder are skipped without adding the 0.3 s wait.
            if (data != null)
            {
                data.gameObject.GetComponent<DeclareTargetIntent>().showOrderNum();
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    public void OnDisable()
    {
        inputAction.action.performed -= ActionOnperformed;
        inputAction.action.canceled -= ActionOncanceled;
        buttonHeld = false;
    }
}
