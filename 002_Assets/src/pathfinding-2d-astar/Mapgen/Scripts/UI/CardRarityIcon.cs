/*
 * Sets the card's rarity icon once in Start, and hides the icon for Jinxed cards.
 * ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CardRarityIcon : MonoBehaviour
{
    public SpriteRenderer sprite;

    public Sprite commonIcon;

    public Sprite rareIcon;
    public Sprite epicIcon;


    // Start is called before the first frame update
    void Start()
    {
        Card card = GetComponent<Card>();



        if (card.GetCardFaction() == Card.CardFaction.JINXED) {

            sprite.gameObject.SetActive(false);

            return;
        }


        // Rarities other than common, rare and epic keep the sprite assigned in the prefab.
        if (card.getCardRarity() == Card.CardRarity.COMMON) {
            sprite.sprite = commonIcon;
        }
        if (card.getCardRarity() == Card.CardRarity.RARE)
        {
            sprite.sprite = rareIcon;
        }
        if (card.getCardRarity() == Card.CardRarity.EPIC)
        {
            sprite.sprite = epicIcon;
        }


    }
}
