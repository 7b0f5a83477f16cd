/*
 * Runs the card upgrade confirmation view. addCardToUpgrade places a preview of the card in slot1
 * and an upgraded preview in slot2, and one frame later marks the values that changed.
 * upgradeCardConfirmed plays a merge animation, charges the store's upgrade cost when a store
 * manager exists, upgrades the card by its save id and notifies the research manager; repeated
 * calls are ignored until the object is re-enabled. After a further 1.5 s it asks the research
 * manager either to load the encounter or to close upgrades, depending on wormholeAfterUpgrade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
public class UpgradeConfirm : MonoBehaviour
{
    public CardManager cardManager;
    public ResearchManager researchManager;

    public GameObject cardContainerPrefab;

    public GameObject slot1;
    public GameObject slot2;

    public string cardBeingUpgraded;

    public GameObject cardContainer1;
    public GameObject cardContainer2;

    public GameObject researchCompleteMessage;

    private string cardNameToUpgrade;

    /// <summary>
    /// Save id of the card that upgradeConfirmedSeq upgrades. It is set by addCardToUpgrade, which
    /// must run before the confirm.
    /// </summary>
    private int cardSaveID;

    public PlayerManager playerManager;
    public StoreManager storeManager;

    public TextMeshPro creditText;

    public bool hidePanelAfterUpgrade;

    public bool wormholeAfterUpgrade = true;

    /// <summary>
    /// Set on the first confirm and cleared in OnEnable, so one activation charges and upgrades at
    /// most once.
    /// </summary>
    bool upgardedALready;
    // Start is called before the first frame update
    void Start()
    {
        playerManager = ReferenceManager.instance.playerManager;
        storeManager = ReferenceManager.instance.storeManager;
    }

    public void addCardToUpgrade(string cardName, int saveID)
    {
        researchCompleteMessage.SetActive(false);
        // Any previous pair of previews is destroyed, so repeated calls never stack cards.
        if(cardContainer1 != null)
        {
            Destroy(cardContainer1);
        }
        if (cardContainer2 != null)
        {
            Destroy(cardContainer2);
        }

        cardNameToUpgrade = cardName;
        cardSaveID = saveID;

        GameObject r1 = cardManager.createCardFromName(cardName);
        r1.GetComponent<PreviewCard>().enablePreviewMode();




        r1.GetComponent<PreviewCard>().playCardUnlockedAnimation =true;
        r1.GetComponent<PreviewCard>().clicked = true;

        GameObject tempC = GameObject.Instantiate(cardContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        r1.transform.SetParent(tempC.transform);
        r1.transform.localPosition = new Vector3(0, 0, 0);
        // The card is scaled by 100 inside a container scaled by 0.01, so the two cancel to a
        // scale of 1 relative to this panel.
        r1.transform.localScale = new Vector3(100, 100, 100);
        tempC.transform.SetParent(transform, false);
        tempC.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        tempC.transform.position = slot1.transform.position;
        cardContainer1 = tempC;



        GameObject r2 = cardManager.createCardFromName(cardName);




        // The second preview is the same card flagged as upgraded, drawn above the first with
        // sorting order 6.
        r2.GetComponent<Card>().upgraded = true;
        r2.GetComponent<PreviewCard>().enablePreviewMode();
        r2.GetComponent<PreviewCard>().clicked = true;
        r2.GetComponent<PreviewCard>().playCardUnlockedAnimation = false;
        r2.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 6;

        tempC = GameObject.Instantiate(cardContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        r2.transform.SetParent(tempC.transform);
        r2.transform.localPosition = new Vector3(0, 0, 0);
        r2.transform.localScale = new Vector3(100, 100, 100);
        tempC.transform.SetParent(transform, false);
        tempC.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        tempC.transform.position = slot2.transform.position;
        cardContainer2 = tempC;


        cardBeingUpgraded = cardName;





      

        StartCoroutine(waitFewFrames(r1.GetComponent<Card>(), r2.GetComponent<Card>()));
    }

    IEnumerator waitFewFrames(Card originalC, Card newC)
    {
        // Yielding a plain value resumes on the next frame. By then, the new card components have
        // run their Start methods.
        yield return 2;
        highlightUpgradedVals(originalC, newC);
    }

    /// <summary>
    /// Marks each stat that differs between the two cards with pulseyellow tags. Description
    /// placeholders are wrapped in the template before initCardStats is called, while cost and
    /// range are wrapped in their text fields after it. For example, damage 6 against 9 turns
    /// "[dmg]" into "&lt;pulseyellow&gt;[dmg]&lt;/pulseyellow&gt;".
    /// </summary>
    public void highlightUpgradedVals(Card originalC, Card newC)
    {
        //highlight value
        string prefix = "<pulseyellow>";
        string postfix = "</pulseyellow>";

        if (originalC.attackDamage != newC.attackDamage)
        {
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[dmg]", prefix + "[dmg]" + postfix);
        }

        if (originalC.shieldValue != newC.shieldValue)
        {
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[shield]", prefix + "[shield]" + postfix);
        }

        if (originalC.effectTimes != newC.effectTimes)
        {
            // A change in effect count marks both the times and the cooling placeholders.
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[times]", prefix + "[times]" + postfix);
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[cooling]", prefix + "[cooling]" + postfix);
        }

        if(originalC.statusStacks != newC.statusStacks)
        {
            newC.descriptionTemplate = newC.descriptionTemplate.Replace("[stacks]", prefix + "[stacks]" + postfix);
        }

        newC.initCardStats(false);

        if (originalC.energyCost != newC.energyCost)
        {
            newC.energyText.text = prefix + newC.energyText.text + postfix;
        }

        if (originalC.heatCost != newC.heatCost)
        {
            newC.heatText.text = prefix + newC.heatText.text + postfix;
        }

        if (originalC.range != newC.range)
        {
            newC.rangeText.text = prefix + newC.rangeText.text + postfix;
        }
    }

    public void cardSelected(object sender, System.EventArgs e)
    {
        PreviewCard pc = (PreviewCard)sender;
    }

    public void OnEnable()
    {
        upgardedALready = false;
    }

    public void upgradeCardConfirmed()
    {
        if (upgardedALready)
        {
            return;
        }

        upgardedALready = true;
        StartCoroutine(upgradeConfirmedSeq());
        
       
    }

    IEnumerator upgradeConfirmedSeq()
    {
        SoundEffectManager.instance.cardUpgraded();
        // Both previews slide to the same anchored point over 0.25 s, and then the upgraded card
        // is revealed.
        cardContainer1.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1.828f, -1.15165f), 0.25f).SetEase(Ease.InBack);
        cardContainer2.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1.828f, -1.15165f), 0.25f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.25f);
        cardContainer2.transform.GetChild(0).GetComponent<PreviewCard>().setRevealCardNoDelay();
        yield return new WaitForSeconds(1f);


        if (storeManager != null)
        {
            // The cost is charged only when a store manager was found. The credit display counts
            // from the old balance to the new one over 2 s.
            int startCredit = playerManager.getCredit();
            playerManager.deductCredit(storeManager.upgradeCost);
            storeManager.serviceUsed();

            if (creditText != null)
            {
                creditText.DOCounter(startCredit, playerManager.getCredit(), 2f);
            }
        }


        researchCompleteMessage.SetActive(true);
        researchManager.upgradeComplete=true;
        // The card is upgraded after the charge, and the research manager is notified after the
        // card has changed.
        cardManager.upgradeCardBySaveID(cardSaveID);
        researchManager.invokeCardUpgraded();
        if (wormholeAfterUpgrade)
        {
            StartCoroutine(loadEncounter());
        }
        else if(gameObject.activeSelf)
        {
            StartCoroutine(disableUpgrades());
        }
        

    }

    IEnumerator disableUpgrades()
    {
        yield return new WaitForSeconds(1.5f);
        researchManager.cardUpgraded();
    }


    IEnumerator loadEncounter()
    {
        yield return new WaitForSeconds(1.5f);
        researchManager.loadEncounter();
    }
}
