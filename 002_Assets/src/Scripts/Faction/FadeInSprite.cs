/*
 * On enable, makes the sprite fully transparent, then after half a second fades it to opaque over
 * one second.
 */
using UnityEngine;
using DG.Tweening;

public class FadeInSprite : MonoBehaviour
{
    public void OnEnable()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        Color color =sr.color;
        color.a = 0;
        sr.color = color;
        sr.DOFade(1, 1).SetDelay(0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
