/*
 * Rebuilds a panel with one FactionSlot per faction in the card manager's deckFactions, on Start
 * and again on every enable.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Shows all factions in this deck
/// </summary>
public class FactionViewController : MonoBehaviour
{
    public GameObject factionSlot;
    public GameObject factionsPanel;
    
    
    void Start()
    {
        init();
    }

    public void OnEnable()
    {
        init();
    }

    public void init()
    {
        // Clearing first stops slots from doubling: on first activation both OnEnable and Start
        // call init.
        foreach (Transform child in factionsPanel.transform) {
            Destroy(child.gameObject);
        }
        var factions = ReferenceManager.instance.cardManager.deckFactions;
        // While deckFactions is still null, init reschedules itself every half second and builds
        // nothing until the list exists.
        if (factions == null)
        {
            Invoke("init",0.5f);
            return;
        }
        foreach (var cardFaction in factions)
        {
            GameObject faction = Instantiate(factionSlot, new Vector3(0, 0, 0), Quaternion.identity);
            // SetParent keeps world scale by default, so the local scale is reset to 1 and the
            // slot matches the panel.
            faction.transform.SetParent(factionsPanel.transform);
            faction.transform.localScale = new Vector3(1,1,1);
            faction.GetComponent<FactionSlot>().init(cardFaction);
        }

    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
