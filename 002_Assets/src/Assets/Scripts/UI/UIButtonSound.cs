/*
 * Each public method plays one sound from the shared sound manager, so they can be hooked to
 * button click, select, hover, cancel and back events.
 */
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
    public void onClick() {

        SoundEffectManager.instance.uiButtonHeavyClicked();

    }

    public void onSelect()
    {

        SoundEffectManager.instance.uiButtonSelect();

    }

    public void onHover()
    {

        SoundEffectManager.instance.uiButtonHover();

    }

    public void onCancel()
    {

        SoundEffectManager.instance.uiButtonCancel();

    }

    public void onBack()
    {

        SoundEffectManager.instance.uiButtonBack();

    }
}
