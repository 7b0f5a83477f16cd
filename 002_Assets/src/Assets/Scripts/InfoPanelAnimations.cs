/*
 * Slides the panel's anchored x to `lowPos` 1.5 seconds after start, to `highPos` while the
 * pointer is over it, and back to `lowPos` when the pointer leaves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class InfoPanelAnimations : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public RectTransform trans;

    public float highPos = 0.97f;
    public float lowPos = 1.032f;
    // Start is called before the first frame update
    void Start()
    {
        trans.GetComponent<RectTransform>().DOAnchorPosX(lowPos, 0.5f).SetEase(Ease.OutBack).SetDelay(1.5f).SetId("overviewAnim");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // All these tweens share the `overviewAnim` id, so killing it stops the delayed intro or
        // an unfinished slide before the new one starts.
        DOTween.Kill("overviewAnim");

        trans.GetComponent<RectTransform>().DOAnchorPosX(highPos, 0.25f).SetEase(Ease.OutBack).SetId("overviewAnim");

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        DOTween.Kill("overviewAnim");

        trans.GetComponent<RectTransform>().DOAnchorPosX(lowPos, 0.25f).SetEase(Ease.OutBack).SetId("overviewAnim");
    }
}
