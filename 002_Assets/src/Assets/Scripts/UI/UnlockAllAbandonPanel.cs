/*
 * Confirmation panel tied to the unlock_all setting. Confirming abandons the game through the menu
 * manager; cancelling negates unlock_all and saves; both hide the panel. The object registers
 * itself with the reference manager on Start and clears that entry on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers;
public class UnlockAllAbandonPanel : MonoBehaviour
{

    public GameObject panel;
    // Start is called before the first frame update
    void Start()
    {
        ReferenceManager.instance.UnlockAllAbandonPanel = this.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnDestroy()
    {
        ReferenceManager.instance.UnlockAllAbandonPanel = null;
    }
    public void confirmAbandon()
    {
        ReferenceManager.instance.menuManager.AbandonGameFromUnlock();
        panel.SetActive(false);
    }


    IEnumerator TriggerCheck()
    {
        yield return new WaitForSeconds(0.5f);
        ReferenceManager.instance.menuManager.settings.SetActive(true);

    }

    public void cancelAbandon()
    {
        // Negates the stored value and writes it to save slot 1 through the Pixel Crushers save
        // system, so the change persists.
        bool valp = DialogueLua.GetVariable("unlock_all").asBool;
        DialogueLua.SetVariable("unlock_all", !valp);
        SaveSystem.SaveToSlot(1);
        panel.SetActive(false);
    }
}
