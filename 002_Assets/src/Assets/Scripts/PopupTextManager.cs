/*
 * Shows floating text and sprites at world positions. Each text overload hands the text to
 * UltimateTextDamageManager with a style key, which is "string" unless a caller passes another.
 * spawnSprite instantiates popupTextPrefab and has its PopupDamageText animate the sprite. The
 * component is reachable through ReferenceManager only while it is enabled.
 */
using Guirao.UltimateTextDamage;
using UnityEngine;

public class PopupTextManager : MonoBehaviour
{
    public GameObject popupTextPrefab;
    public UltimateTextDamageManager ultimateTextDamageManager;

    private void Start()
    {
        
    }

    /// <summary>
    /// The Vector3 overload always uses the "string" key.
    /// </summary>
    public void spawnText(string text, Vector3 position)
    {
        Color customColor = new Color(162.0f / 255.0f, 61.0f / 255.0f, 140.0f / 255.0f, 255.0f / 255.0f);
        ultimateTextDamageManager.Add(text, position, "string");
    }

    public void spawnText(string text, Transform position, string key = "string")
    {
        Color customColor = new Color(162.0f / 255.0f, 61.0f / 255.0f, 140.0f / 255.0f, 255.0f / 255.0f);
        ultimateTextDamageManager.Add(text, position, key);
    }
    /// <summary>
    /// Passes the sprite through so the popup shows it alongside the text under the given key.
    /// </summary>
    public void spawnText(string text, Transform position, Sprite sprite, string key = "string")
    {
        Color customColor = new Color(162.0f / 255.0f, 61.0f / 255.0f, 140.0f / 255.0f, 255.0f / 255.0f);
        ultimateTextDamageManager.Add(text, position, sprite, key);
    }
    public void spawnText(string text, Transform position, Color color)
    {
        color = new Color(211.0f / 255.0f, 221.0f / 255.0f, 148.0f / 255.0f, 255.0f / 255.0f);
        ultimateTextDamageManager.Add(text, position, "string");
    }

    /// <summary>
    /// Returns the spawned object, so the caller holds the only reference to it.
    /// </summary>
    public GameObject spawnSprite(Sprite sprite, Vector3 position)
    {
        GameObject go = Instantiate(popupTextPrefab, position, Quaternion.identity);

        go.GetComponent<PopupDamageText>().animateSprite(sprite);

        return go;
    }

    public void OnEnable()
    {
        ReferenceManager.instance.popupTextManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.popupTextManager = null;
    }
}
