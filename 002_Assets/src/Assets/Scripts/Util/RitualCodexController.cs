/*
 * Fills the codex scroll view with every ritual card prefab, passing true as the flag unless the
 * Dialogue System variable "unlock_all" is set.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class RitualCodexController : MonoBehaviour
{
    public ScrollViewShowCards scrollViewCards;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable()
    {
        bool unlockAll = DialogueLua.GetVariable("unlock_all").asBool;
        scrollViewCards.addRitualCardsListOverview(ReferenceManager.instance.cardManager.ritualCardPrefabs, !unlockAll);
    }
}
