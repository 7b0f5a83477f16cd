/*
 * On enable, if depthName is among the player's active depths, swaps the background to the enabled
 * sprite and turns on the QuestionMark component. Otherwise the icon stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverviewDepthIcon : MonoBehaviour
{
    public Sprite enabledSprite;
    public Image modBackground;
    public GameObject tooltip;
    public string depthName;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable()
    {
        if (ReferenceManager.instance.playerManager.depthsCurrentlyOn.Contains(depthName))
        {
           modBackground.sprite = enabledSprite;
           GetComponent<QuestionMark>().enabled = true;
        }
    }
}
