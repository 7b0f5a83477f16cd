/*
 * Plays the reveal for the boss picked by the selection manager, then loads the Battle scene in
 * the background. The new scene only opens after the reveal animation has played through and the
 * screen has dimmed. Start sets the sound, animator controller and title, then hands off to the
 * transition coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossRevealManager : MonoBehaviour
{
    public BossSelectionManager bm;
    public GameObject mainCamera;
    public TextMeshPro bossTitle;
    public Animator revealAnim;
    public Animator dimScreen;
    // Start is called before the first frame update
    void Start()
    {
        SoundEffectManager.instance.bossReveal();
        revealAnim.runtimeAnimatorController = bm.getBossInfo().revealAnimation;
        revealAnim.gameObject.SetActive(true);
        bossTitle.text = bm.getBossInfo().name;
        StartCoroutine(transition());
    }

    IEnumerator transition()
    {
        AsyncOperation loading = SceneManager.LoadSceneAsync("Battle");
        // Holding activation lets loading run during the reveal without the scene switching early.
        loading.allowSceneActivation = false;

        // A normalizedTime of 1 means layer 0's current state has played through once.
        while (revealAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return new WaitForEndOfFrame();
        }
        dimScreen.SetTrigger("Start");
        yield return new WaitForSeconds(0.5f);
        loading.allowSceneActivation = true;
        
        while(!loading.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
