/*
 * Sets a card's targeting icon from the type reported by its Targeting component, and hides the
 * range text when the card's range is 0. This runs once in Start; ExecuteInEditMode makes it run
 * in the editor as well.
 */
using TbsFramework.Cells;
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class TargetingSpriteController : MonoBehaviour
{
    public SpriteRenderer sprite;

    public Sprite losTargeting;

    public Sprite nonLosTargeting;
    public Sprite board;
    public Sprite hex;
    public Sprite selfTargeting;

    public GameObject rangeText;

    public Card card;

    private void Start()
    {
        Targeting targeting = this.GetComponent<Targeting>();
        // shipToTarget and AOE share one icon, chosen by whether field of view is enabled; any
        // type not listed here falls back to the line-of-sight icon.
        switch (targeting.getTargetingType())
        {
            case Targeting.TargetingType.shipToTarget:
            case Targeting.TargetingType.AOE:

                if (targeting.isFovEnabled())
                {
                    this.sprite.sprite = this.losTargeting;
                }
                else
                { 
                    this.sprite.sprite = this.nonLosTargeting;
                }

                break;
            case Targeting.TargetingType.board:
                this.sprite.sprite = this.board;
                break;
            case Targeting.TargetingType.hex:
                this.sprite.sprite = this.hex;
                break;
            case Targeting.TargetingType.self:
                this.sprite.sprite = this.selfTargeting;
                break;
            default:
                this.sprite.sprite = this.losTargeting;
                break;
        }

        // Requires Card and Targeting components on this same GameObject.
        card = this.gameObject.GetComponent<Card>();
        if(card.range == 0)
        {
            rangeText.SetActive(false);
        }
        else
        {
            rangeText.SetActive(true);
        }
    }

    private void Update()
    {
    }
}
