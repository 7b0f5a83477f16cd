/*
 * Controls a settings panel. On enable it selects a chosen UI element one frame later for
 * controller navigation, and on disable it reactivates a given object. Its public methods close
 * the panel or reset all settings through the UniversalSettingsRunner singleton.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using UniversalSettings;
using UnityEngine.EventSystems;

public class SettingsCanvasController : MonoBehaviour
{

    protected UniversalSettingsRunner universalSettings;
    public GameObject enableOnExit;
    public Selectable highlightFirstObject;

    void Awake()
    {
     
    }

    // Start is called before the first frame update
    void Start()
    {
     
    }

    public void OnEnable()
    {
        if(highlightFirstObject == null)
        {
            return;
        }

        StartCoroutine(highlightButton());
           
    }

    /// <summary>
    /// Waits one frame so the selection happens after enabling has finished. The extra
    /// OnSelect(null) call also runs the element's own selected handling.
    /// </summary>
    IEnumerator highlightButton()
    {
        yield return null;
        highlightFirstObject.Select();
        highlightFirstObject.OnSelect(null);
    }

    public void OnDisable()
    {

        if(enableOnExit != null)
        {
            enableOnExit.SetActive(true);
        }
        
    }



    // Update is called once per frame
    void Update()
    {
      
        
    }

    public void exitSettings()
    {
        this.gameObject.SetActive(false);
    }

    public void resetButton()
    {
        UniversalSettingsRunner.Instance.ResetSettings();
    }
}
