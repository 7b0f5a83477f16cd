/*
 * Sets a card's type icon at start from the type reported by the Card on the same object. Because
 * of ExecuteInEditMode, this also happens in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CardTypeSprite : MonoBehaviour
{
    public SpriteRenderer sprite;
    public Sprite attackCard;
    public Sprite defenseCard;
    public Sprite techCard;
    public Sprite curseCard;

    // Start is called before the first frame update
    void Start()
    {


        Card card = GetComponent<Card>();

        if (card.getCardType() == Card.CardType.ATTACK)
        {
            sprite.sprite = attackCard;
        }
        if (card.getCardType() == Card.CardType.TECH)
        {
            sprite.sprite = techCard;
        }
        if (card.getCardType() == Card.CardType.DEFENSE)
        {
            sprite.sprite = defenseCard;
        }
        // STATUS, CURSE and STRATEGY all use the curseCard sprite. Any type without a check here
        // leaves the renderer unchanged.
        if (card.getCardType() == Card.CardType.STATUS)
        {
            sprite.sprite = curseCard;
        }
        if (card.getCardType() == Card.CardType.CURSE)
        {
            sprite.sprite = curseCard;
        }
        if (card.getCardType() == Card.CardType.STRATEGY)
        {
            sprite.sprite = curseCard;
        }
    }

}
