/*
 * Shows an artifact's keyword panel as soon as the pointer enters and hides it on pointer exit or
 * press; the panel starts hidden. The enabled checks make a disabled component leave the panel
 * unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KeywordArtifactUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public GameObject keywordPanel;

    public float timeHovering = 0;
    public bool mouseOverArtifact = false;
    public int originalSortingOrder = 2;
    public bool showing;

    void Start()
    {
        keywordPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }

        keywordPanel.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }

        keywordPanel.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }

        keywordPanel.SetActive(false);
    }
}
