/*
 * Switches the font settings of the TextMeshPro or TextMeshProUGUI component on the same object
 * between its authored values and an alternate set held in the public fields. Awake first
 * snapshots the authored font, size, style, line spacing and auto-size bounds. For a non-English
 * locale whose font has a fallback asset, Awake switches to that fallback and returns. Otherwise
 * it calls setFont and subscribes it to the settings runner's apply event, so each later settings
 * apply runs it again. OnDestroy removes that subscription.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UniversalSettings;

public class FontController : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites sizeOriginal and the other "original" fields from the component, so
    /// inspector values for them do not survive into play.
    /// </summary>
    [SerializeField] public float sizeOriginal = 1f;
    [SerializeField] public float size = 1f;
    public TMP_FontAsset originalFont;
    public FontStyles fontStyleOriginal;
    public float lineHeightOriginal;
    /// <summary>
    /// fontStyle, font, size and lineHeight are the alternate settings that setFont applies when
    /// the pixel-font setting is off.
    /// </summary>
    [SerializeField] public FontStyles fontStyle = FontStyles.UpperCase;
    public TMP_FontAsset font;
    [SerializeField] public bool setLineHeight = false;
    public float lineHeight;
    /// <summary>
    /// These auto-size bounds, captured in Awake, are restored by both the fallback branch of
    /// setFont and its pixel-font branch.
    /// </summary>
    [SerializeField] float originalMaxFont;
    [SerializeField] float originalMinFont;

    void Awake()
    {
        // If no TextMeshPro is found, the object is assumed to carry a TextMeshProUGUI instead.
        TextMeshPro TMPParent = gameObject.GetComponent<TextMeshPro>();
        if (TMPParent == null)
        {
            TextMeshProUGUI TMPParentUI = gameObject.GetComponent<TextMeshProUGUI>();
            originalFont = TMPParentUI.font;
            sizeOriginal = TMPParentUI.fontSize;
            fontStyleOriginal = TMPParentUI.fontStyle;
            lineHeightOriginal = TMPParentUI.lineSpacing;
            originalMinFont = TMPParentUI.fontSizeMin;
            originalMaxFont = TMPParentUI.fontSizeMax;
        }
        else
        {
            originalFont = TMPParent.font;
            sizeOriginal = TMPParent.fontSize;
            fontStyleOriginal = TMPParent.fontStyle;
            lineHeightOriginal = TMPParent.lineSpacing;
            originalMaxFont = TMPParent.fontSizeMax;
            originalMinFont = TMPParent.fontSizeMin;
        }


        // The check compares the locale's display name exactly, so every locale not named "English
        // (en)" takes the fallback path.
        if (LocalizationSettings.SelectedLocale.LocaleName != "English (en)")
        {
            if (TMPParent == null)
            {
                TextMeshProUGUI TMPParentUI = gameObject.GetComponent<TextMeshProUGUI>();
                if (TMPParentUI.font.fallbackFontAssetTable.Count > 0)
                {
                    // Only the first fallback asset is used. Spacing is forced to 0 and word
                    // spacing to -20, and the size is reset to the snapshot. The early return
                    // skips the subscription, so later settings applies never reach this object.
                    TMPParentUI.font = TMPParentUI.font.fallbackFontAssetTable[0];
                    TMPParentUI.lineSpacing = 0f;
                    TMPParentUI.wordSpacing = -20f;
                    TMPParentUI.fontSize = sizeOriginal;

                    return;
                }

            }
            else if (TMPParent.font.fallbackFontAssetTable.Count > 0)
            {
                TMPParent.font = TMPParent.font.fallbackFontAssetTable[0];
                TMPParent.lineSpacing = 0f;
                TMPParent.wordSpacing = -20f;
                TMPParent.fontSize = sizeOriginal;
                return;
            }
        }
        // This line is reached for English, or for a non-English locale whose fallback table is
        // empty. In the second case setFont returns without changing anything.
        setFont();

        UniversalSettingsRunner.Instance.onApplySettings += setFont;

    }

    public void setFont()
    {
        TextMeshPro TMPParent = gameObject.GetComponent<TextMeshPro>();
        if (LocalizationSettings.SelectedLocale.LocaleName != "English (en)")
        {

            if (TMPParent == null)
            {
                TextMeshProUGUI TMPParentUI = gameObject.GetComponent<TextMeshProUGUI>();
                if (TMPParentUI.font.fallbackFontAssetTable.Count > 0)
                {

                    // Unlike the same branch in Awake, this one also restores the captured
                    // auto-size bounds.
                    TMPParentUI.font = TMPParentUI.font.fallbackFontAssetTable[0];
                    TMPParentUI.lineSpacing = 0f;
                    TMPParentUI.wordSpacing = -20f;
                    TMPParentUI.fontSize = sizeOriginal;
                    TMPParentUI.fontSizeMin = originalMinFont;
                    TMPParentUI.fontSizeMax = originalMaxFont;
                    return;
                }
            }
            else if (TMPParent.font.fallbackFontAssetTable.Count > 0)
            {
                TMPParent.font = TMPParent.font.fallbackFontAssetTable[0];
                TMPParent.lineSpacing = 0f;
                TMPParent.wordSpacing = -20f;
                TMPParent.fontSize = sizeOriginal;
                TMPParent.fontSizeMin = originalMinFont;
                TMPParent.fontSizeMax = originalMaxFont;
                return;
            }
            // A non-English locale with no fallback asset leaves the component exactly as it is.
            return;
        }
        if (!SettingsManager.instance.isPixelFontEnabled())
        {
            if (TMPParent == null)
            {
                TextMeshProUGUI TMPParentUI = gameObject.GetComponent<TextMeshProUGUI>();
                TMPParentUI.font = font;
                TMPParentUI.fontSize = size;
                TMPParentUI.fontStyle = fontStyle;
                // The auto-size range is derived from the alternate size. For example, a size of
                // 36 gives a max of 36 and a min of 18.
                TMPParentUI.fontSizeMax = TMPParentUI.fontSize;
                TMPParentUI.fontSizeMin = TMPParentUI.fontSize / 2f;
                // When setLineHeight is false, the component keeps whatever line spacing it
                // currently has.
                if (setLineHeight)
                    TMPParentUI.lineSpacing = lineHeight;
            }
            else
            {
                TMPParent.font = font;
                TMPParent.fontSize = size;
                TMPParent.fontStyle = fontStyle;
                TMPParent.fontSizeMax = TMPParent.fontSize;
                TMPParent.fontSizeMin = TMPParent.fontSize / 2f;
                if (setLineHeight)
                    TMPParent.lineSpacing = lineHeight;
            }

        }
        else
        {
            if (TMPParent == null)
            {
                TextMeshProUGUI TMPParentUI = gameObject.GetComponent<TextMeshProUGUI>();
                // The pixel-font setting being on restores every value snapshotted in Awake.
                TMPParentUI.font = originalFont;
                TMPParentUI.fontSize = sizeOriginal;
                TMPParentUI.fontStyle = fontStyleOriginal;
                TMPParentUI.fontSizeMax = originalMaxFont;
                TMPParentUI.fontSizeMin = originalMinFont;
                if (setLineHeight)
                    TMPParentUI.lineSpacing = lineHeightOriginal;
            }
            else
            {
                TMPParent.font = originalFont;
                TMPParent.fontSize = sizeOriginal;
                TMPParent.fontStyle = fontStyleOriginal;
                TMPParent.fontSizeMax = originalMaxFont;
                TMPParent.fontSizeMin = originalMinFont;
                if (setLineHeight)
                    TMPParent.lineSpacing = lineHeightOriginal;
            }

        }
    }

    private void OnDestroy()
    {
        // Objects that returned early from Awake never subscribed, and removing an absent handler
        // from an event does nothing.
        UniversalSettingsRunner.Instance.onApplySettings -= setFont;

    }
    void Update()
    {

    }
}
