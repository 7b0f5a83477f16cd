/*
 * Plays a staggered burst over every child of this object: each child scales in, flies to endPos,
 * straightens and fades out. Animate runs once from Start, and the coroutine destroys the whole
 * object four seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ResourceLostEffect : MonoBehaviour
{
    public Vector3 endPos;
    
    // Start is called before the first frame update
    void Start()
    {
        Animate();
    }

    private void OnEnable()
    {
    }

    public void hideCoin(GameObject go)
    {
        // Tweens the child renderer's "_FadeAmount" from its current value up to 1 over two
        // seconds, reading and writing the material on every step.
        DOTween.To(() => go.GetComponent<SpriteRenderer>().material.GetFloat("_FadeAmount"), x => go.GetComponent<SpriteRenderer>().material.SetFloat("_FadeAmount", x), 1f, 2.0f).SetEase(Ease.OutExpo);
    }
    public void Animate()
    {
        var delay = 0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.DOScale(1f, 0.3f).SetDelay(delay).SetEase(Ease.OutBack);
            // With more than one child, each target gets a random offset of up to 0.15 units. For
            // three children the start delays are 0, 0.1 and 0.2 s, so the last move ends at 0.2 +
            // 0.5 + 0.8 = 1.5 s and its fade ends at 3.5 s, inside the 4 s lifetime.
            child.DOMove(transform.childCount > 1 ? endPos + (Vector3)UnityEngine.Random.insideUnitCircle * 0.15f : endPos, 0.8f).SetDelay(delay + 0.5f).SetEase(Ease.OutBack).OnComplete(() => hideCoin(child.gameObject));
            child.DORotate(Vector3.zero, 0.5f).SetDelay(delay + 0.5f).SetEase(Ease.Flash);
            delay += 0.1f;
        }
        StartCoroutine(endEffect());
    }

    IEnumerator endEffect()
    {
        yield return new WaitForSeconds(4f);
        Destroy(this.gameObject);
    }
}
