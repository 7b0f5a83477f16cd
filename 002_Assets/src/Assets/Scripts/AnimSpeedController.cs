/*
 * Scales the Animator's speed by 1.2 while fast animation is enabled, restoring its starting speed
 * otherwise, each time settings are applied.
 */
using UniversalSettings;
using UnityEngine;

public class AnimSpeedController : MonoBehaviour
{
    private float originalAnimSpeed = 1.0f;
    public Animator animator;
    
    // Start is called before the first frame update
    void Start()
    {
        if (animator == null)
        {
            return;
        }
        // Each apply scales from this stored base, so a speed of 1.0 becomes 1.2 every time rather
        // than compounding to 1.44.
        originalAnimSpeed = animator.speed;
        UniversalSettingsRunner.Instance.onApplySettings += InstanceOnonApplySettings;
    }

    private void OnDestroy()
    {
        UniversalSettingsRunner.Instance.onApplySettings -= InstanceOnonApplySettings;
    }

    private void InstanceOnonApplySettings()
    {
        if (animator == null)
        {
            return;
        }
        
        if (SettingsManager.instance.isFastAnimEnabled())
        {
            animator.speed = originalAnimSpeed * 1.2f;
        }
        else
        {
            animator.speed = originalAnimSpeed;
        }
    }
}
