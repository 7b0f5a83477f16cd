/*
 * Each time the object is enabled, it resets to `startPosition`, starts every particle system in
 * `psList`, and tweens its local y to `endVal` over 0.6 seconds, stopping the particles when the
 * tween completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CardExhaustAnimation : MonoBehaviour
{
    public List<ParticleSystem> psList;
    public Vector3 startPosition = new Vector3(0.006f,-0.67f,-4.2716f);
    public float endVal = 0.69f;
    void OnEnable() {
        transform.localPosition = startPosition;
        foreach(ParticleSystem ps in psList)
        {
            ps.Play();
        }

        transform
        .DOLocalMoveY(endVal, 0.6f, false)
        .SetEase(Ease.InFlash)
        .OnComplete(() => onComplete());
    }

    private void onComplete()
    {
        foreach(ParticleSystem ps in psList)
        {
            ps.Stop();
        }
    }

    void Update()
    {
        
    }
}
