/*
 * Runs the credits screen. When the credits end or the player skips, it loads the main menu if
 * that was the previous scene, and the run-unlocks scene otherwise. While the end sequence has not
 * started, keyboard presses flash a skip hint, which is hidden from the start for gamepad players.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;


public class CreditScreenController : MonoBehaviour{

    public TextMeshPro skipText;
    /// <summary>
    /// Set by creditsEnd so the end sequence starts only once and Update stops reading the keyboard
    /// after that.
    /// </summary>
    bool triggered = false;
    protected Sequence seq;
    void Start(){
        if (GameInputManager.Instance.getActiveGameDevice() == GameInputManager.GameDevice.Gamepad){
            skipText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Repeated calls are ignored once triggered is set. The scene load happens after a two-second
    /// wait.
    /// </summary>
    public void creditsEnd(){
        if (triggered){
            return;
        }
        triggered = true;
        StartCoroutine(anim());
    }

    IEnumerator anim(){
        yield return new WaitForSeconds(2);
        if (NavigationManager.instance.previousScene == NavigationManager.SceneEnums.MenuScreen){
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen);
        }
        else{
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.RunUnlocks);
        }
    }
    public void skip(){
        if (NavigationManager.instance.previousScene == NavigationManager.SceneEnums.MenuScreen){
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen);
        }
        else{
            NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.RunUnlocks);
        }
    }

    void Update(){
        if (!triggered){
            if (Keyboard.current.spaceKey.wasPressedThisFrame){
                skip();
            }

            if (Keyboard.current.escapeKey.wasPressedThisFrame){
                skip();
            }

            // Any key, space and escape included, restarts the hint: the previous sequence is
            // killed, then the text fades in over 1 s, holds for 1 s and fades out over 1 s.
            if (Keyboard.current.anyKey.wasPressedThisFrame){
                seq.Kill();
                seq = DOTween.Sequence();

                seq.Append(skipText.DOFade(1, 1));
                seq.AppendInterval(1);
                seq.Append(skipText.DOFade(0, 1));
                seq.Play();
            }
        }
    }
    
    
}
