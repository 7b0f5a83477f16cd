/*
 * Picks the faction artwork for a card. On start it reads the faction from the Card on the same
 * object and assigns the matching Sprite field to the target SpriteRenderer. Because of
 * ExecuteInEditMode, Start also runs in the editor, so the art appears in edit mode as well as in
 * play.
 */
using UnityEngine;


[ExecuteInEditMode]
public class CardSpriteFactionColor : MonoBehaviour
{
    public SpriteRenderer sprite;
    public Sprite energyWeildersFaction;
    public Sprite orangeFaction;
    public Sprite whiteFaciton;
    public Sprite astroMegaCorpFaction;
    public Sprite greenFaction;
    public Sprite starterFaction;
    public Sprite shieldBearersFaction;
    public Sprite jinxedFaction;
    public Sprite industrialFaction;
    public Sprite vanguardFaction;
    public Sprite expeditionsFaction;


    // Start is called before the first frame update
    void Start()
    {
        // A Card component must sit on this same object. The checks below run in order and none of
        // them returns, so a later match overwrites an earlier one. A faction with no check leaves
        // the renderer's sprite as it was.
        Card card = GetComponent<Card>();
            
        if (card.GetCardFaction() == Card.CardFaction.STELLARIUM_UNION)
        {
            sprite.sprite = energyWeildersFaction;
        }
        if (card.GetCardFaction() == Card.CardFaction.DOMINION)
        {
            sprite.sprite = greenFaction;
        }
        if (card.GetCardFaction() == Card.CardFaction.CANNON_WARRIORS)
        {
            sprite.sprite = orangeFaction;
        }
        if (card.GetCardFaction() == Card.CardFaction.STARTER)
        {
            sprite.sprite = whiteFaciton;
        }
        if (card.GetCardFaction() == Card.CardFaction.ASTRO_MEGACORP)
        {
            sprite.sprite = astroMegaCorpFaction;
        }
        // STARTER also matched the check above, so for starter cards the sprite that remains is
        // starterFaction, not whiteFaciton.
        if (card.GetCardFaction() == Card.CardFaction.STARTER)
        {
            sprite.sprite = starterFaction;
        }
        if (card.GetCardFaction() == Card.CardFaction.INDUSTRIALS)
        {
            sprite.sprite = industrialFaction;
        }
        if (card.GetCardFaction() == Card.CardFaction.VANGUARD)
        {
            sprite.sprite = vanguardFaction;
        }
        if (card.GetCardFaction() == Card.CardFaction.EXPEDITIONARIES)
        {
            sprite.sprite = expeditionsFaction;
        }
        if (card.GetCardFaction() == Card.CardFaction.JINXED)
        {
            sprite.sprite = jinxedFaction;
        }
    }
    

  

    // Update is called once per frame
    void Update()
    {
        
    }
}
