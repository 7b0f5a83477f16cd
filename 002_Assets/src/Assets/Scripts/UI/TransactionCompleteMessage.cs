/*
 * Shows a short, self-hiding message. Each time the object is enabled, it turns on a glitch
 * effect, plays a sound for two known English phrases, blanks the text for 0.25 s, shows it for
 * 1.25 s and then deactivates itself. For locales other than English, Awake switches once to the
 * text's first fallback font with tighter spacing and bold style.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TransactionCompleteMessage : MonoBehaviour
{

    public TextMeshPro textField;

    public GameObject terminalGlitch;
    public void Awake()
    {
        GameObject go = gameObject;
        TextMeshPro myTextMesh = go.GetComponent<TextMeshPro>();

        if (UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale.LocaleName != "English (en)" && textField.font.fallbackFontAssetTable.Count > 0)
        {
            textField.font = textField.font.fallbackFontAssetTable[0];
            textField.lineSpacing = 0;
            textField.fontStyle = TMPro.FontStyles.Bold;
            textField.wordSpacing = -20;
        }


    }

    // Start is called before the first frame update
    void Start()
    {
       
    }

    public void OnEnable()
    {
        startAnimation();
        terminalGlitch.SetActive(true);
    }

    public void startAnimation()
    {
        
        // The coroutine is started by its name as a string, so renaming anim breaks this without a
        // compile error.
        StartCoroutine("anim");
       
    }

    IEnumerator anim()
    {

        // The text is compared case-insensitively, and only against these two English strings.
        if (textField.text.ToLower() == "transaction complete!" || textField.text.ToLower() == "upgrade complete!")
        {
            SoundEffectManager.instance.transactionComplete();
        }
       
        textField.enabled = false;
        yield return new WaitForSeconds(0.25f);
        textField.enabled = true;
        yield return new WaitForSeconds(1.25f);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
