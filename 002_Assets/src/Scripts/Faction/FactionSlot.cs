/*
 * init looks up the faction's info, which is kept in factionInfo, and shows its sprite on this
 * object's UI Image and its name in the text.
 */
using UnityEngine;
using TMPro;

public class FactionSlot : MonoBehaviour
{
    public TextMeshPro factionName;
    public Faction factionInfo;
    void Start()
    {
        
    }

    public void init(Card.CardFaction faction)
    {
        factionInfo = ReferenceManager.instance.factionManager.getFactionInfo(faction);
        GetComponent<UnityEngine.UI.Image>().sprite = factionInfo.sprite;
        factionName.text = factionInfo.name;
    }
}
