/*
 * Shows a panel offering several battle modifiers, of which the player picks one. createOptions
 * builds one container per given mod under grid and subscribes to each container's selection
 * event. battleModSelected gives the chosen mod to battleModManager, marks the other containers as
 * exhausted and starts the delayed retract. OnEnable slides the panel in, and hidePanel slides it
 * up, after which onPanelUp fires and the object deactivates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BossBattleModsScreen : MonoBehaviour
{

    public Animator anim;
    public GameManager gm;
    public GameObject battleModContainerPrefab;
    public GameObject grid;
    public BattleModManager battleModManager;
    
        
    /// <summary>
    /// Containers built by createOptions, used to mark the mods that were not chosen. createOptions
    /// appends to this list without clearing it.
    /// </summary>
    public List<BattleModContainer> containers = new List<BattleModContainer>();
    /// <summary>
    /// Once true, further selections are ignored. Nothing in this class resets it.
    /// </summary>
    public bool alreadySelected;
    
    public event EventHandler onPanelUp;
    
    // Start is called before the first frame update
    void Start()
    {
        
        
    }


    public void OnEnable()
    {
        
        Sequence mySequence = DOTween.Sequence();
        
        SoundEffectManager.instance.uiPanelExtend();
       
        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, 0, 0), .5f, false)
            .SetEase(Ease.OutQuad));
        mySequence.Append(transform
            .DOLocalMove(new Vector3(0, .366f, 0), .25f, false)
            .SetEase(Ease.InQuad));
    }

    /// <summary>
    /// Each source object must carry a BattleModifierBase. An empty list builds no containers.
    /// </summary>
    public void createOptions(List<GameObject> battleMods)
    {
        
        foreach (GameObject obj in battleMods)
        {
            GameObject newContainer = Instantiate(battleModContainerPrefab, new Vector3(0f,0f,0f), Quaternion.identity);
            newContainer.GetComponent<BattleModContainer>().fillDetails(obj.GetComponent<BattleModifierBase>());
            newContainer.GetComponent<BattleModContainer>().OnBattleModSelected += battleModSelected;
            // SetParent with worldPositionStays false keeps the prefab's local layout relative to
            // grid, and the scale is then forced to 1.
            newContainer.transform.SetParent(grid.transform, false);
            newContainer.transform.localScale = new Vector3(1f, 1f, 1f);
            
            containers.Add(newContainer.GetComponent<BattleModContainer>());
        }


    }

    public void battleModSelected(object sender, System.EventArgs e)
    {


        if (alreadySelected)
        {
            return;
        }

        alreadySelected = true;
        
        SoundEffectManager.instance.ritualCardReward();
        SoundEffectManager.instance.uiButtonLightClicked();
        
        BattleModContainer modContainer = (BattleModContainer)sender;
        
        battleModManager.addMod(modContainer.battleMod.gameObject.GetComponent<BattleModifierBase>());

        // Containers are compared by reference, so only the clicked one keeps its exhaust effect
        // off.
        foreach (BattleModContainer item in containers)
        {
            if (item != modContainer)
            {
                item.exhaustEffect.SetActive(true);
            }
        }
        
        
        raisePanel();
       
    }

    public void buttonClicked(object sender, System.EventArgs e)
    {
    }

    public void raisePanel()
    {
        StartCoroutine(panelUp());
    }

    public void raisePanelNoDelay()
    {
       
        StartCoroutine(panelUpNoDelay());
    }

    /// <summary>
    /// Skips the initial wait: retracts at once and reports .75 s later.
    /// </summary>
    IEnumerator panelUpNoDelay()
    {
        hidePanel();
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The 1 s wait keeps the exhaust effects and reward sound on screen before the retract, so
    /// onPanelUp comes about 1.75 s after the pick.
    /// </summary>
    IEnumerator panelUp()
    {
        yield return new WaitForSeconds(1f);
        hidePanel();
        yield return new WaitForSeconds(.75f);
        onPanelUp?.Invoke(this, EventArgs.Empty);
        gameObject.SetActive(false);

    }

    public void hidePanel()
    {
        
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
