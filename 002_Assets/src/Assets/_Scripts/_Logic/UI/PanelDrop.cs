/*
 * Drops a panel into place and lifts it out using DOTween. showPanel overshoots to y -0.52 and
 * then settles at the origin, optionally showing a dim square. hidePanel dips to -0.52, rises to
 * 3.64 and deactivates the object. buttonClicked has an EventHandler signature; it hides the panel
 * and raises onPanelUp 0.75 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PanelDrop : MonoBehaviour
{
    public bool dropOnStart = true;
    public Animator anim;
    public float delay;

    public event EventHandler onPanelUp;

    public GameObject dimSquare;
    // Start is called before the first frame update
    void Start()
    {
        if (dropOnStart) {
            // Invoke calls showPanel by name after delay seconds, so the string must match the
            // method name.
            Invoke("showPanel", delay);
            
        }
    }

    public void buttonClicked(object sender, EventArgs e) {
        StartCoroutine(panelUp());
    }

    public void showPanel() {

        if (dimSquare != null) {
            dimSquare.SetActive(true);
        }
        
        Sequence seq = DOTween.Sequence();
        SoundEffectManager.instance.uiPanelExtend();
        seq.Append(transform.DOLocalMove(new Vector3(0f, -0.52f, 0f), 0.5f).SetEase(Ease.OutQuad));
        seq.Append(transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.25f).SetEase(Ease.InQuad));
        
    }

    IEnumerator panelUp() {
        hidePanel();
        yield return new WaitForSeconds(.75f);
        // The 0.75 s wait equals the two hide tweens combined, 0.25 s plus 0.5 s.
        onPanelUp?.Invoke(this, EventArgs.Empty);
    }

    public void hidePanel() {
        // The retract sound plays only when the dim square was visible, so hiding an already
        // hidden panel is silent.
        if (dimSquare != null && dimSquare.activeSelf) {
            SoundEffectManager.instance.uiPanelRetract();
        }
        if (dimSquare != null) {
            dimSquare.SetActive(false);
        }
       
        anim.SetTrigger("up");
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMove(new Vector3(0f, -0.52f, 0f), 0.25f).SetEase(Ease.OutQuad));
        seq.Append(transform.DOLocalMove(new Vector3(0f, 3.64f, 0f), 0.5f).SetEase(Ease.InQuad).OnComplete(() => {
            gameObject.SetActive(false);
        }));

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
