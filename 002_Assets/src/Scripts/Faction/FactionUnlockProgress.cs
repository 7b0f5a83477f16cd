/*
 * initialize replaces the animator's controller with the given faction's animated icon from the
 * faction manager, so it plays that faction's animation.
 */
using UnityEngine;
using MoreMountains.Tools;
using TMPro;
using PixelCrushers.DialogueSystem;

public class FactionUnlockProgress : MonoBehaviour
{
    public Animator animator;
    public MMProgressBar progressBar;
    public TextMeshProUGUI levelText;

    void Start()
    {
    }

    public void initialize(Card.CardFaction cf)
    {
        animator.runtimeAnimatorController = ReferenceManager.instance.factionManager.getFactionIconAnimation(cf);
    }
}
