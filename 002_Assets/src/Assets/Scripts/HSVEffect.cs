using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HSVEffect : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        // Tweens _HsvShift from its current value to 360 over 1 s and back, yoyo looping forever
        // (-1).
        DOTween.To(() => sprite.material.GetFloat("_HsvShift"), x => sprite.material.SetFloat("_HsvShift", x), 360, 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }   

    // Update is called once per frame
    void Update()
    {
        
    }
}
