using DG.Tweening;
using UnityEngine;

public class NegativeBlinkAnim : MonoBehaviour
{

    public SpriteRenderer sprite;
    private Sequence throbSequence;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable()
    {
        throbSequence = DOTween.Sequence();

    // Each tween holds a constant (1 to 1, then 0 to 0), so _NegativeAmount flips hard between 1
    // and 0 every 0.1 s, looping forever.
    throbSequence.Append(DOTween.To(x => sprite.material.SetFloat("_NegativeAmount", x), 1f, 1f, 0.1f))
    .Append(DOTween.To(x => sprite.material.SetFloat("_NegativeAmount", x), 0f, 0f, 0.1f))
    .SetLoops(-1);
    }

    public void OnDisable()
    {
        // Kills the loop and resets to 0 so the sprite is not left inverted while disabled.
        throbSequence.Kill();
        sprite.material.SetFloat("_NegativeAmount", 0f);
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
