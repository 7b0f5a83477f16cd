/*
 * Shows one artifact in a slot and, in clickable mode, turns a press-and-hold into a click.
 * fillDetails loads the sprite and counter and subscribes to the artifact's counter changes. The
 * pointer handlers raise the enter and exit events and set buttonHeld. Update grows or drains
 * currentValue from that flag and draws it in fillImage. When currentValue reaches 100 the slot
 * fires OnMouseClickEvent and latches as clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ArtifactSlot : MonoBehaviour, IPointerEnterHandler , IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    
    public ShipManager.ArtifactDetails artifactDetails;

    public SpriteRenderer spriteRend;


    public ColliderMouseEvents mEvents;

    public System.EventHandler OnMouseEnterEvent;
    public System.EventHandler OnMouseExitEvent;
    public System.EventHandler OnMouseClickEvent;
    public Text counter;

    public GameObject plusSign;

    public Animator plusSignAnimator;

    public Outline outline;


    /// <summary>
    /// Stays true until fillDetails receives details that have a sprite.
    /// </summary>
    public bool emptySlot = true;

    /// <summary>
    /// Set by fillDetails only when plusMode is passed and the counter is non-zero; it gates the
    /// hover feedback and the hold-to-fill logic in Update.
    /// </summary>
    public bool clickableMode;

    public ShipDetails shipDetailsContainer;

    public int artifactIndex;

    public Image fillImage;
    public float speed;
    /// <summary>
    /// When true, a press fires OnMouseClickEvent at once from OnPointerDown instead of starting a
    /// hold.
    /// </summary>
    public bool clickMode = false;
    /// <summary>
    /// Latches once the hold completes, so Update stops filling and the click event fires at most
    /// once per slot instance.
    /// </summary>
    bool clicked = false;

    bool buttonHeld = false;

    public GameObject fixedSprite;


    /// <summary>
    /// Hold progress on a 0 to 100 scale; fillImage shows it as currentValue / 100.
    /// </summary>
    private float currentValue;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void fillDetails(ShipManager.ArtifactDetails details, bool plusMode = false) {


        artifactDetails = details;

        if (artifactDetails.sprite != null) {
            spriteRend.sprite = artifactDetails.sprite;
            emptySlot = false;
            if (artifactDetails.artifactBase != null)
            {
                // Lets later counter changes refresh the text; each call to fillDetails adds one
                // more subscription.
                artifactDetails.artifactBase.OnCounterChange += onCounterChange;

                // With a zero counter the text is hidden, and the plus sign and clickable mode are
                // left as they were.
                if (artifactDetails.artifactBase.counter == 0)
                {
                    counter.gameObject.SetActive(false);
                }
                else {
                    counter.gameObject.SetActive(true);
                    counter.text = artifactDetails.artifactBase.counter.ToString();
                    if (plusMode) {
                        plusSign.SetActive(true);
                        clickableMode = true;
                    } else
                    {
                        plusSign.SetActive(false);
                    }
                }
            }


            if (details.unremovable) {
                fixedSprite.SetActive(true);
            }

        }
        else {
            // Without a sprite the renderer and its object are hidden, and emptySlot keeps its
            // current value.
            spriteRend.enabled = false;
            spriteRend.gameObject.SetActive(false);
        }
    }

    public void onCounterChange(object sender, System.EventArgs e)
    {
        // Unity's overloaded equality treats a destroyed component as null, so the handler exits
        // if the slot was destroyed while still subscribed to the artifact.
        if (this == null) {
            return;
        }
        if (counter == null)
        {
            return;
        }

        if (artifactDetails.artifactBase.counter == 0)
        {
            counter.gameObject.SetActive(false);
        }
        else
        {
            counter.gameObject.SetActive(true);
            counter.text = artifactDetails.artifactBase.counter.ToString();
        }
    }

    void Update() {

        if (!clicked)
        {
            if (clickableMode)
            {

                if (currentValue < 100 && currentValue >= 0)
                {
                    if (buttonHeld)
                    {
                        // The first frame of a hold jumps straight to 20; after that the value
                        // grows by speed per second. For example, with speed 80 a hold goes from
                        // 20 to 100 in one second.
                        if (currentValue == 0)
                        {
                            currentValue = 20;
                        }
                        else
                        {
                            currentValue += speed * Time.deltaTime;
                        }
                        if (clickMode)
                        {
                            currentValue = 100;
                        }
                    }
                    else
                    {
                        // When released, the bar drains at the same rate and is clamped at 0.
                        currentValue -= speed * Time.deltaTime;
                    }

                    currentValue = Mathf.Clamp(currentValue, 0, 100);
                }

                
                fillImage.fillAmount = Mathf.Clamp(currentValue / 100, 0, 100);

                        

                // The clamp above makes an overshoot land on exactly 100, so this test can match.
                if (currentValue == 100)
                {
                    clicked = true;
                    fillImage.fillAmount = 0;
                    plusSign.SetActive(false);
                    OnMouseClickEvent?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }


    }




    public void OnPointerEnter(PointerEventData eventData)
    {
        OnMouseEnterEvent?.Invoke(this, System.EventArgs.Empty);
        if (clickableMode)
        {
            SoundEffectManager.instance.uiButtonHover();
            outline.enabled = true;

        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {

        if (clickMode)
        {
            OnMouseClickEvent?.Invoke(this, System.EventArgs.Empty);
        }
        else
        {

            // Passes the current progress, truncated to an int, to the hold sound.
            SoundEffectManager.instance.buttonHold((int)currentValue);
            buttonHeld = true;

        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnMouseExitEvent?.Invoke(this, System.EventArgs.Empty);
        outline.enabled = false;

    }

 

    public void OnPointerUp(PointerEventData eventData)
    {
        buttonHeld = false;
        SoundEffectManager.instance.buttonHoldStop();

    }
}
