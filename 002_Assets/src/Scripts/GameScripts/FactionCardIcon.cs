/*
 * Fills a card's faction icon and name from the faction manager, reading the Card on the same
 * object; JINXED cards hide the icon. ExecuteInEditMode makes this also run in the editor.
 */
using System;
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class FactionCardIcon : MonoBehaviour
{
    public SpriteRenderer sprite;

    public TextMeshPro factionName;
    
    void Start()
    {

        Card card = this.GetComponent<Card>();
        if(card.GetCardFaction() == Card.CardFaction.JINXED)
        {
            sprite.gameObject.SetActive(false);
        }

        // Any exception in the lookup is swallowed, leaving the icon and name as they were.
        try
        {
            FactionManager FM = ReferenceManager.instance.factionManager;

            if (sprite != null)
            {
                sprite.sprite = FM.getFactionIcon(card.GetCardFaction());

            }
            factionName.text = FM.getFactionInfo(card.GetCardFaction()).name;
        }
        catch (Exception e) { }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
