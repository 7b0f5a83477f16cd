/*
 * One pooled sprite on the unlock screen. Each time it is enabled, it flies from a random spot
 * near its parent to the progress anchor, then resets itself and returns to the manager's idle
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UnlockScreenKilledEnemy : MonoBehaviour
{
    public UnlockScreenEnemieseffectManager m;
    public GameObject progressAnchor;

    void Start()
    {
        
    }

    private void OnEnable()
    {
        // Starts at a random point within 0.3 units of the parent's origin.
        gameObject.transform.localPosition = Random.insideUnitCircle * 0.3f;
        Animate();
    }

    public void hideCoin(GameObject go)
    {
        go.SetActive(false);
        go.transform.localPosition = Random.insideUnitCircle * 0.3f;
        // Stays at scale zero until the next enable, when Animate sets it to 1.3 again.
        go.transform.localScale = Vector3.zero;
        m.projectiles.Add(this);
        m.projectilesAnimating.Remove(this);
        SoundEffectManager.instance.unlockBarMonsterImpact();

    }
    public void Animate()
    {
        float animSpeed = 0f;

        transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        // Starts at 1.3 times size and settles to 1 over 0.3 s. The 0.8 s move to the anchor
        // begins after 0.1 s, and on arrival hideCoin resets and repools the object.
        transform.DOScale(1f, 0.3f).SetDelay(animSpeed).SetEase(Ease.OutBack);
        transform.DOMove(progressAnchor.transform.position, 0.8f).SetDelay(animSpeed + 0.1f).SetEase(Ease.InBack).OnComplete(()=> hideCoin(this.transform.gameObject));
    }

    IEnumerator endEffect()
    {
        yield return new WaitForSeconds(4f);
        Destroy(gameObject);
    }


   
}
