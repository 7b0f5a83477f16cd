/*
 * Types text into a TextMeshPro field one character at a time with DOTween and raises
 * TextANimationEnd when it finishes; with autoplay on, it starts from Start.
 */
using UnityEngine;
using DG.Tweening;
using System;
using TMPro;

/*
    Helper class to animate text
*/
public class AnimateText : MonoBehaviour
{

    public float charSpeed = 0.025f;
    public string text;

    public bool autoplay = true;

    public TextMeshProUGUI textField;

    public event EventHandler TextANimationEnd;

    void Start()
    {
        DOTweenTMPAnimator animator = new DOTweenTMPAnimator(textField);

        if(autoplay)
        {
            animate();
        }
    }

    public void animate()
    {
        // The duration grows with the length at a linear ease, so 40 characters at 0.025 s each
        // take 1 s.
        textField.DOText(text, charSpeed*text.Length).SetEase(Ease.Linear).OnComplete(() => animationEnded());
    }

    public void animationEnded()
    {
        TextANimationEnd?.Invoke(this, EventArgs.Empty);
    }
}
