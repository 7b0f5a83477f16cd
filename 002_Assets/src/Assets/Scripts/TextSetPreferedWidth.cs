/*
 * On each enable, sets the text's RectTransform width to the text's preferred width and keeps its
 * height.
 */
using TMPro;
using UnityEngine;

public class TextSetPreferedWidth : MonoBehaviour
{
    public TextMeshProUGUI text;

    void OnEnable()
    {
        RectTransform rect = this.text.gameObject.GetComponent<RectTransform>();

        rect.sizeDelta = new Vector2(this.text.preferredWidth, rect.sizeDelta.y);
    }
}
