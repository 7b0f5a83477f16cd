using DG.Tweening;
using UnityEngine;

// a sprite that pops up over a unit, rises and fades out (see PopupTextManager.spawnSprite)
public class PopupDamageText : MonoBehaviour
{
    public float riseDistance = 0.5f;
    public float duration = 1f;

    public void animateSprite(Sprite sprite)
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        transform.DOMoveY(transform.position.y + riseDistance, duration).SetEase(Ease.OutCubic);
        spriteRenderer.DOFade(0f, duration).SetEase(Ease.InQuad).OnComplete(() => Destroy(gameObject));
    }
}
