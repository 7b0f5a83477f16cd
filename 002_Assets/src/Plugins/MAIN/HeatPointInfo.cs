/*
 * Tags a pooled heat-bar element with its kind, and on every disable restores its sprite, outline
 * color, stopped animator and hidden marker, so a reused element starts from its default look.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeatPointInfo : MonoBehaviour
{
    public enum PointType
    {
        heatPoint,
        heatPointCooling,
        slot,
        slotSuperCooled
    }

    public PointType type;
    public Image image;
    public Animator animator;

    public Sprite sprite;

    public Outline outline;
    public Color outlineColor;

    public GameObject marker;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnDisable() {
        image.sprite = sprite;
        animator.enabled = false;
        outline.effectColor = outlineColor;
        marker.SetActive(false);
    }

}
