using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class RitualButtonTutorialDisclaimer : MonoBehaviour
{
    public GameObject disclaimer;
    // Start is called before the first frame update
    void Start()
    {
        // Waits until save data is applied, so that ritual_tut and the ritual deck reflect the
        // loaded game.
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
        
    }

    private void SaveSystemOnsaveDataApplied()
    {
        // Unsubscribes on the first call, so the check runs only once.
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        if (!DialogueLua.GetVariable("ritual_tut").asBool && ReferenceManager.instance.cardManager.ritualDeck.Count == 0)
        {
            disclaimer.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
