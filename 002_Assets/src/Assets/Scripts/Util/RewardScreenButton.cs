/*
 * Animates a reward choice button and reports a single click. Enabling the button hides its image
 * and title and runs a blink-in sequence. clicked raises OnClick once and latches clickedFlag. The
 * click-out animation does not start from clicked; a caller has to request it through
 * animateClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public class RewardScreenButton : MonoBehaviour
{
    public Image borders;
    public Image background;
    public Image image;

    public TMPro.TextMeshPro title;
    public string val;
    public bool clickedFlag = false;
    public bool empty = false;
    public event EventHandler OnClick;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        image.gameObject.SetActive(false);
        title.gameObject.SetActive(false);
        background.color = new Color(1, 1, 1, 0);
        StartCoroutine(animateAppear());
    }

    /// <summary>
    /// Alpha toggles on white colours make the borders and then the background blink. The waits
    /// before the clickedFlag check add up to 0.5 s, and the image then blinks once more over 0.2
    /// s.
    /// </summary>
    IEnumerator animateAppear()
    {
        SoundEffectManager.instance.rewardButtonBlinkIn();
        borders.color = new Color(1, 1, 1, 0);
        yield return new WaitForSeconds(0.05f);
        borders.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(0.05f);
        borders.color = new Color(1, 1, 1, 0);
        yield return new WaitForSeconds(0.05f);
        borders.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(0.1f);
        background.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(0.1f);
        background.color = new Color(1, 1, 1, 0);
        
        yield return new WaitForSeconds(0.05f);
        background.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(0.05f);
        background.color = new Color(1, 1, 1, 0);
        
        yield return new WaitForSeconds(0.05f);
        background.color = new Color(1, 1, 1, 1);
        

        // A click during the first half second stops the image and title from appearing at all.
        if (!clickedFlag)
        {
            image.gameObject.SetActive(true);
            title.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            image.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            image.gameObject.SetActive(true);
            // This catches a click that lands during the two 0.1 s waits, so the image does not
            // stay visible after the button has been emptied.
            if (clickedFlag)
            {
                image.gameObject.SetActive(false);
            }
        }
    }
    IEnumerator animateClicked()
    {
        SoundEffectManager.instance.rewardButtonBlinkOut();
        image.gameObject.SetActive(false);
        title.gameObject.SetActive(false);
        // empty is set at once, before the blink finishes, and the background ends fully
        // transparent.
        empty = true;
        background.color = new Color(1, 1, 1, 0);
        yield return new WaitForSeconds(0.1f);
        background.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(0.05f);
        background.color = new Color(1, 1, 1, 0);
        yield return new WaitForSeconds(0.05f);
        background.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(0.05f);
        background.color = new Color(1, 1, 1, 0);
    }

    public void clicked()
    {
        if (clickedFlag) return;

        // Handlers run before clickedFlag is set, so during OnClick the flag still reads false.
        // Later calls return at the guard, so OnClick fires at most once per button.
        OnClick?.Invoke(this, EventArgs.Empty);
        clickedFlag = true;
    }

    public void animateClick()
    {
        StartCoroutine(animateClicked());
    }
}
