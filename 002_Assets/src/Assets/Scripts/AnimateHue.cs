using DG.Tweening;
using UnityEngine;

public class AnimateHue : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Tweens _HsvShift from its current value to 360 over 1s, then back, looping forever.
        DOTween.To(() => gameObject.GetComponent<SpriteRenderer>().material.GetFloat("_HsvShift"),
                x => gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_HsvShift", x), 360, 1f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
