/*
 * Shows a panel that offers one artifact and lets the player put it on one of their ships.
 * populateArtifact fills the name, description and keywords from artifactDetails and hooks the
 * ship list's events, while OnEnable slides the panel in and refills that list with the player's
 * ships. When a slot is clicked, OnArtifactSelected writes the artifact into that ship's save
 * through shipManager, runs the artifact's pick-up logic, flashes the slot and starts panelUp.
 * onPanelUp is raised only after the retract tween, just before the panel deactivates itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArtifactScreen : MonoBehaviour
{
    
    
    public Animator anim;
    public GameManager gm;
    public ButtonPanel button;
    public ScrollViewShowShips scrollViewShowShips;

    /// <summary>
    /// The artifact on offer. It must be set before populateArtifact or OnArtifactSelected runs,
    /// since both read its internalName and the selection also uses its sprite.
    /// </summary>
    public ShipManager.ArtifactDetails artifactDetails;
    public ArtifactSlot artifactSlot;
    public TextMeshPro artifactDescription;
    public TextMeshPro artifactName;

    public GameObject dimSquare;
    
    public GameObject artifactReward;

    public ShipManager shipManager;

    /// <summary>
    /// When true, OnEnable settles the panel at y = 0 instead of y = .366.
    /// </summary>
    public bool reMode;
    /// <summary>
    /// Blocks a second assignment. OnArtifactSelected sets it and populateArtifact clears it.
    /// </summary>
    public bool artifactSelected;

    public event EventHandler onPanelUp;

    // Start is called before the first frame update
    void Start()
    {


    }

    public void populateArtifact()
    {
        
        KeywordsUIManager keyWordUIManager = artifactReward.GetComponent<KeywordsUIManager>();
        
        
        // The localized description is also the source text that keyword detection and underlining
        // read below.
        string artifactTextDescriptionKey = LocalHelper.GetLocalizedTextInTable(artifactDetails.internalName,"artifact_local");
        List<Keyword> artifactKeywords = ReferenceManager.instance.shipManager.GetArtifactPrefab(artifactDetails.internalName).FixedKeywords;

        // Clearing first stops keywords from an artifact shown earlier from carrying over.
        keyWordUIManager.FixedKeywords.Clear();
        keyWordUIManager.FixedKeywords.AddRange(artifactKeywords);
        
        
        keyWordUIManager.addKeywords(artifactTextDescriptionKey);
        artifactDescription.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(artifactTextDescriptionKey);
        artifactName.text = LocalHelper.GetLocalizedTextInTable(artifactDetails.internalName,"artifact_name_local");
        artifactSlot.fillDetails(artifactDetails, false);
        scrollViewShowShips.OnShipMouseEnter += onShipHover;
        scrollViewShowShips.OnArtifactSelected += OnArtifactSelected;
        scrollViewShowShips.gameObject.transform.localPosition = new Vector3(0f, -.191f, -6f);

        // Re-arms selection so the newly populated artifact can be assigned once.
        artifactSelected = false;

        if (button != null)
        {
            button.buttonClicked += buttonClicked;
        }
    }

    public void OnEnable()
    {
        if (dimSquare != null)
        {
            dimSquare.SetActive(true);
        }

        
        Sequence mySequence = DOTween.Sequence();

        SoundEffectManager.instance.uiPanelExtend();
        
        // Two-step tween: the panel moves to the origin over .5 s, then eases to its resting
        // height over .25 s, .75 s in total.
        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, 0, 0), .5f, false)
            .SetEase(Ease.OutQuad));

        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, (reMode) ? 0f : .366f, 0), .25f, false)
            .SetEase(Ease.InQuad));

        scrollViewShowShips.clearView();
        scrollViewShowShips.addMyShips(false, false, false, "UI");
    }

    private void OnArtifactSelected(object sender, EventArgs e)
    {
        // Only the first click counts. Later clicks during the flash and retract are ignored.
        if (artifactSelected)
        {
            return;
        }
        artifactSelected = true;
            
        // The sender is the clicked slot, which also carries the ship it belongs to.
        ArtifactSlot artifactSlot = (ArtifactSlot)sender;
        ShipDetails shipDetails = artifactSlot.shipDetailsContainer;

        SoundEffectManager.instance.uiButtonLightClicked();
            
        // An empty slot gets the artifact added. An occupied slot has the artifact at
        // artifactIndex replaced.
        if (artifactSlot.emptySlot)
        {
           
            shipManager.addArtifactToShipSave(shipDetails.shipData.shipSaveID, artifactDetails);

        }
        else
        {
            shipManager.replaceArtifactToShipSave(shipDetails.shipData.shipSaveID, artifactSlot.artifactIndex, artifactDetails);
        }
        
        
        // OnPickUp runs only after the save has been updated, with the ship data looked up by the
        // same save ID.
        ArtifactBase artifactPrefab = shipManager.GetArtifactPrefab(artifactDetails.internalName);
        int shipSaveId = shipDetails.shipData.shipSaveID;
        ShipData ship = shipManager.shipData[shipSaveId];
        
        artifactPrefab.OnPickUp(ship,shipSaveId);

        
        // The slot shows the new sprite at once instead of waiting for the ship list to rebuild.
        artifactSlot.spriteRend.sprite = artifactDetails.sprite;
        StartCoroutine(flashArtifactSlot(artifactSlot.spriteRend));
        StartCoroutine(panelUp());

    }

    /// <summary>
    /// Blinks the sprite five times, .1 s hidden and .1 s shown each time, about 1 s in all. It
    /// stops early if the renderer has been destroyed.
    /// </summary>
    private IEnumerator flashArtifactSlot(SpriteRenderer spriteRend)
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(.1f);
            if (spriteRend == null)
            {
                break;
            }
            spriteRend.enabled = false;
            yield return new WaitForSeconds(.1f);
            if (spriteRend == null)
            {
                break;
            }
            spriteRend.enabled = true;
        }
    }


    public void onShipHover(object sender, System.EventArgs e)
    {
        
        SoundEffectManager.instance.uiButtonHover();
        
          
        
    }

    /// <summary>
    /// Handler for picking a whole ship container. It always adds the artifact as a new one and
    /// does not check artifactSelected or call OnPickUp.
    /// </summary>
    public void onShipSelected(object sender, System.EventArgs e)
    {
        
        var container = (ShipContainerSelect)sender;
        ShipDetails sd = container.shipDetails;
        
        SoundEffectManager.instance.uiButtonLightClicked();
            
        shipManager.addArtifactToShipSave(sd.shipData.shipSaveID, artifactDetails);
       
        
        StartCoroutine(panelUp());
    }

    public void buttonClicked(object sender, System.EventArgs e)
    {
    }

    public void raisePanel()
    {
        StartCoroutine(panelUpNoDelay());
    }

    /// <summary>
    /// Retracts at once and raises onPanelUp .75 s later, which matches the .25 s + .5 s hide
    /// tween.
    /// </summary>
    IEnumerator panelUpNoDelay()
    {
        hidePanel();
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The first .75 s wait leaves the slot flash on screen before the retract, so onPanelUp
    /// arrives about 1.5 s after selection.
    /// </summary>
    IEnumerator panelUp()
    {
        
        yield return new WaitForSeconds(.75f);
        hidePanel();
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Removes the dim overlay, triggers the "up" animation, then tweens to the origin and up to y
    /// = 4 over .75 s.
    /// </summary>
    public void hidePanel()
    {
        if (dimSquare != null)
        {
            dimSquare.SetActive(false);
        }
        
        anim.SetTrigger("up");
        Sequence mySequence = DOTween.Sequence();
        SoundEffectManager.instance.uiPanelRetract();
        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, 0, 0), .25f, false)
            .SetEase(Ease.OutQuad));

        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, 4f, 0), .5f, false)
            .SetEase(Ease.InQuad));

    }

    // Update is called once per frame
    void Update()
    {
        

    }
}
