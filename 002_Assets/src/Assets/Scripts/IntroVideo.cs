/*
 * Plays the intro video on scene start and records in PlayerPrefs that it was seen. When it ends,
 * the scene returns to the Codex if that was the previous scene, or to the menu screen otherwise.
 * A timed coroutine starts the video, the intro audio, the subtitles and a fade of the skip hint,
 * then forces a skip after ninety more seconds. Space, Escape, the skip button and the player's
 * finish callback all end playback through skipVideo.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.PlayerLoop;
using UnityEngine.Video;

public class IntroVideo : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public SubtitleDisplayer subtitleDisplayer;
    public TextMeshPro skipText;
    bool vidActive = true;
    protected Sequence seq;
    
    void Start()
    {
        PlayerPrefs.SetInt("IntroSeen", 1);
        seq = DOTween.Sequence();
        StartCoroutine("startPlay");
        if (GameInputManager.Instance.getActiveGameDevice() == GameInputManager.GameDevice.Gamepad)
        {
            // On gamepad the skip hint is hidden, and startPlay then does not queue its fade.
            skipText.gameObject.SetActive(false);
        }
    }

    public void transition()
    {
        if (NavigationManager.instance.previousScene == NavigationManager.SceneEnums.Codex)
        {
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.Codex);
        }
        else
        {
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen);
        }
    }

    IEnumerator skipLevel()
    {

        yield return new WaitForSeconds(1f);
        transition();

    }
    
    IEnumerator startPlay()
    {
        yield return new WaitForSeconds(1f);
        // Each wait is followed by this check, because skipVideo clears vidActive; a skip during
        // any wait then stops the remaining audio and subtitle steps from starting while the scene
        // changes.
        if (!vidActive)
        {
            yield break;
        }
        videoPlayer.Play();
        yield return new WaitForSeconds(.75f);
        if (!vidActive)
        {
            yield break;
        }
        AkSoundEngine.PostEvent("Play_Intro", this.gameObject);
        if (!vidActive)
        {
            yield break;
        }
        StartCoroutine(subtitleDisplayer.Begin());
        yield return new WaitForSeconds(1f);
        if (skipText.gameObject.activeSelf)
        {
            seq.Append(skipText.DOFade(0, 1f));
        }
        if (!vidActive)
        {
            yield break;
        }
        seq.Play();
        yield return new WaitForSeconds(90f);
        if (!vidActive)
        {
            yield break;
        }

        skipVideo();
    }

    public void videoFinished (VideoPlayer vp)
    {
        skipVideo();
    }
    public void skipVideo()
    {
        vidActive = false;
        AkSoundEngine.PostEvent("Stop_Intro", gameObject);
        transition();
    }
    public void SkipButtonClick()
    {
        skipVideo();
    }

    // Update is called once per frame
    void Update()
    {
        if (vidActive)
        {
            if (Keyboard.current.spaceKey.wasPressedThisFrame)
            {
                skipVideo(); 
            }
            if (Keyboard.current.escapeKey.wasPressedThisFrame)
            {
                skipVideo(); 
            }

            // Any key, including the skip keys, replays the hint: fade in over one second, hold
            // for one second, fade out over one second. The old sequence is killed first so two
            // fades do not run on the text at once.
            if (Keyboard.current.anyKey.wasPressedThisFrame)
            {
                seq.Kill();
                seq = DOTween.Sequence();
                seq.Append(skipText.DOFade(1, 1f));
                seq.AppendInterval(1f);
                seq.Append(skipText.DOFade(0, 1f));
                seq.Play();
            }
        }
    }
}
