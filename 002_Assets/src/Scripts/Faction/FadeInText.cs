/*
 * On enable, makes the TextMeshPro text transparent, then after half a second fades it to opaque
 * over one second.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class FadeInText : MonoBehaviour
{
    void Start()
    {
    }

    public void OnEnable()
    {
        Color color = GetComponent<TextMeshPro>().color;
        color.a = 0;
        GetComponent<TextMeshPro>().color = color;
        GetComponent<TextMeshPro>().DOFade(1, 1).SetDelay(0.5f);
    }

    void Update()
    {
        
    }
}
