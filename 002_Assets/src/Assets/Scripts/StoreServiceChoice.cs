/*
 * Reveals a store service choice with a short timed animation on each enable, and re-raises clicks
 * on its container as onSectorClicked, with itself as the sender.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreServiceChoice : MonoBehaviour
{
    public GameObject container;
    public ContainerSelect containerSelect;

    public System.EventHandler onSectorClicked;

    public Image serviceIcon;
    public GameObject sectorDetailsPanel;
    public GameObject disabledOverlay;
    // Start is called before the first frame update
    void Start()
    {
        // Subscribed in Start rather than OnEnable, so enabling the object again does not add a
        // duplicate handler.
        containerSelect.containerClicked += containerClicked;
    }

    void OnEnable()
    {
        sectorDetailsPanel.SetActive(false);
        serviceIcon.gameObject.SetActive(false);
        StartCoroutine("animate");
    }

    public void containerClicked(object sender, System.EventArgs e)
    {
        onSectorClicked?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Half a second after enable, the panel and icon appear; half a second after that, the
    /// FLICKER_ON keyword is turned off on the icon's material.
    /// </summary>
    IEnumerator animate()
    {
        yield return new WaitForSeconds(0.5f);
        sectorDetailsPanel.SetActive(true);
        serviceIcon.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        serviceIcon.material.DisableKeyword("FLICKER_ON");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
