/*
 * On enable, uses DOTween to fade alpha to 1 over one second on the SpriteRenderer, or on the UI
 * Image when there is no SpriteRenderer.
 */
using UnityEngine;
using DG.Tweening;

public class FadeInOnEnable : MonoBehaviour
{
    void Start()
    {
        
    }

    public void OnEnable()
    {
         
        if(GetComponent<SpriteRenderer>() != null){
            GetComponent<SpriteRenderer>().DOFade(1, 1);
            return;
        }
        GetComponent<UnityEngine.UI.Image>().DOFade(1, 1);
    }

    void Update()
    {
        
    }
}
