/*
 * Replays a TextMeshPro label's own text with a DOTween animation at a fixed speed per character,
 * starting in Start when autoplay is set.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TextAnimationSlowly : MonoBehaviour
{
    public TextMeshPro textField;
    public float charSpeed = 0.01f;
    public bool autoplay = true;
    void Start()
    {
        textField = this.GetComponent<TextMeshPro>();
        DOTweenTMPAnimator tmpAnimator = new DOTweenTMPAnimator(textField);
        if (autoplay) 
        { 
            animate();
        }
    }

    public void animate()
    {
        string text = textField.text;
        // Duration scales with text length, so 200 characters at 0.01 take 2 seconds; easing is
        // linear and uses a lowercase scramble.
        textField.DOText(text, text.Length * charSpeed, true, ScrambleMode.Lowercase).SetEase(Ease.Linear);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
