/*
 * Runs a music-player screen. On start it stops other music, starts the JukeBox in combat mode,
 * shows the playing song's title and places a background picked from a weighted list behind the
 * camera. Each track change, shuffle or mode switch calls changeBackground, which cross-fades from
 * the old background to a new one over one second. FixedUpdate also calls it once
 * changeBackgroundAfter seconds pass with no change, because every change resets timeElapsed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RNGNeeds;
using UnityEngine;
using UnityEngine.UI;

public class AbyssChillingManager : MonoBehaviour
{
    public Sprite battleModeSprite;
    public Sprite idleModeSprite;
    public Image checkboxModeImage;
    public Toggle checkbox;
    public ProbabilityList<GameObject> backgrounds;
    public GameObject lastBackround;
    public TMPro.TextMeshPro songTitle;
    public float changeBackgroundAfter = 120;
    /// <summary>
    /// Old backgrounds kept here until their fade-out tween completes and destroys them.
    /// </summary>
    private List<GameObject> objToDestroy = new List<GameObject>();
    public GameObject camera;
    public GameObject overlayCamera;
    private float timeElapsed = 0f;

    void Start()
    {
        SoundEffectManager.instance.stopAllMusic();
        // Subscribed before Play so that the title is also set for the first song.
        JukeBox.instance.OnSongPlay += OnSongPlay;
        JukeBox.instance.Combat();
        JukeBox.instance.Play(true);
        changeBackground();
        StartCoroutine(delayTurnOnOverlay());
        PlayerPrefs.SetInt("AbyssChilling", 1);
    }

    private IEnumerator delayTurnOnOverlay()
    {
        // Unity resumes a coroutine that yields a plain number on a later frame, so the overlay
        // camera turns on after Start has returned.
        yield return 60;
        overlayCamera.SetActive(true);
    }

    private void OnSongPlay(object sender, System.EventArgs e)
    {
        JukeBox.TrackMetadata currenSong = JukeBox.instance.currentSong();
        songTitle.text = currenSong.Name;
    }

    public void changeBackground()
    {
        if (lastBackround != null)
        {
            objToDestroy.Add(lastBackround);
            // DOFade(0, 1) tweens alpha to 0 over one second. Child sprites get their own tweens
            // below because a parent SpriteRenderer's colour does not affect its children.
            lastBackround.GetComponent<SpriteRenderer>().DOFade(0, 1).OnComplete(() =>
            {
                foreach (var obj in objToDestroy)
                {
                    Destroy(obj);
                    objToDestroy = new List<GameObject>();
                }
            });

            foreach (Transform child in lastBackround.transform)
            {
                child.gameObject.GetComponent<SpriteRenderer>().DOFade(0, 1);

            }
        }

        // The new background becomes a child of the camera, 9 units along its local z axis, so it
        // moves with the camera.
        GameObject newBackground = Instantiate(backgrounds.PickValue(), Vector3.zero, Quaternion.identity);
        newBackground.transform.SetParent(camera.transform);
        newBackground.transform.localPosition = new Vector3(0, 0, 9);
        newBackground.transform.localScale = new Vector3(1, 1, 1);
        newBackground.GetComponent<SpriteRenderer>().color = Color.white;
        // On the first call there is nothing to fade from, so the background shows at full opacity
        // at once. Later calls make it and its children transparent, keeping their RGB, and fade
        // them in during the same second the old one fades out.
        if (lastBackround != null)
        {
            newBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            newBackground.GetComponent<SpriteRenderer>().DOFade(1, 1);

            foreach (Transform child in newBackground.transform)
            {
                Color cColor = child.gameObject.GetComponent<SpriteRenderer>().color;
                child.gameObject.GetComponent<SpriteRenderer>().color = new Color(cColor.r, cColor.g, cColor.b, 0);
                child.gameObject.GetComponent<SpriteRenderer>().DOFade(1, 1);
            }
        }

        lastBackround = newBackground;
        timeElapsed = 0;
    }

    public void playNext()
    {
        JukeBox.instance.Next();
        changeBackground();
    }

    public void playPrev()
    {
        JukeBox.instance.Prev();
        changeBackground();
    }

    public void shuffle()
    {
        JukeBox.instance.Shuffle();
        changeBackground();
    }

    public void combatMode()
    {
        // If the toggle is off, this only switches it on and returns, which raises the Toggle's
        // value-changed event. The mode change itself runs only when called with the toggle
        // already on.
        if (!checkbox.isOn)
        {
            checkbox.isOn = true;
            return;
        }

        JukeBox.instance.Combat();
        checkboxModeImage.sprite = battleModeSprite;
        checkboxModeImage.SetNativeSize();
        changeBackground();
    }

    public void idleMode()
    {
        if (checkbox.isOn)
        {
            checkbox.isOn = false;
            return;
        }

        JukeBox.instance.Idle();
        checkboxModeImage.sprite = idleModeSprite;
        checkboxModeImage.SetNativeSize();
        changeBackground();
    }

    public void exit()
    {
        JukeBox.instance.Stop();
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen, false);
    }

    /// <summary>
    /// Flips the mode based on the toggle's current state. For example, when the toggle is off,
    /// combatMode is called and turns it on.
    /// </summary>
    public void changeToggle()
    {
        if (checkbox.isOn == false)
        {
            combatMode();
        }
        else
        {
            idleMode();
        }
    }

    public void toggleChanged()
    {
        if (checkbox.isOn == true)
        {
            combatMode();
        }
        else
        {
            idleMode();
        }
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step. With changeBackgroundAfter at
        // 120 and a 0.02 s step, about 6000 steps pass before an automatic change.
        timeElapsed += Time.deltaTime;
        if (timeElapsed >= changeBackgroundAfter)
        {
            changeBackground();
        }
    }
}
