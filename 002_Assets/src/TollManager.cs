/*
 * Runs a toll encounter in which the player picks one of three buttons: pay the tribute in
 * credits, give up a share of every ship's armor, or try a scam. Start places the player's ship
 * prefabs on anchors and fills in the localized texts. It also greys out paying when credits are
 * short. A coroutine plays the greeting dialogue 1.5 seconds in. Each choice fires its own
 * dialogue trigger, and every path ends in the transition coroutine, which locks all three buttons
 * and loads the boss reveal scene four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Deck;
using TbsFramework.Units;
using DG.Tweening;
using PixelCrushers.DialogueSystem;
using Febucci.UI;

using TMPro;
using UnityEngine.UI;
public class TollManager : MonoBehaviour, IDataPersistence
{
    public int actNum;
    public int tribute;

	public TextMeshPro header;
    private PlayerManager playerManager;
    private ShipManager _shipManager;
    public List<GameObject> shipAnchors;
    public GameObject anchorText;
    public GameObject SacrificeCreditGameObject;
	public GameObject SacrificHPGameObject;
	public GameObject ScamGameObject;
    public TextMeshPro tributeText;
	public TextMeshPro scamText;
	public TextMeshPro sacrificeText;
	public GameObject angryBG;
    private PopupTextManager _popupTextManager;
    public DialogueSystemTrigger greetingTrigger;
    public DialogueSystemTrigger paidTrigger;
    public DialogueSystemTrigger sacrificeTrigger;
    public DialogueSystemTrigger scamTrigger;
    public int damage = 15;
    /// <summary>
    /// Share of each ship's current armor lost to the blood sacrifice; its label is built from this
    /// value.
    /// </summary>
    private float sacrificeDamagePercentage = 0.3f;
    /// <summary>
    /// Share of each ship's current armor lost when a scam fails; the failure also costs all
    /// credits.
    /// </summary>
    private float scamDamagePercentage = 0.6f;
    /// <summary>
    /// Indexed in step with shipAnchors here and with _shipManager.shipData in
    /// dealDamageToAllShips.
    /// </summary>
    private List<GameObject> ships;
	
	void Start()
	{
        StartCoroutine(startSeq());
        _shipManager = ReferenceManager.instance.shipManager;
        playerManager = ReferenceManager.instance.playerManager;
        _popupTextManager = ReferenceManager.instance.popupTextManager;
        ships = _shipManager.loadPlayerShipPrefabs();
        // Ships are paired with anchors by index, so shipAnchors needs at least as many entries as
        // there are loaded ships.
        int i = 0;
        foreach (var s in ships)
        {
            s.transform.SetParent(shipAnchors[i].transform);
            s.transform.localPosition = new Vector3(0, 0, 0);
            i++;
        }
        tribute = playerManager.GetBoundTributeForAct();
        var tributeString = LocalHelper.GetLocalizedTextInTable("tribute_note","UILocal")+ " " + tribute.ToString() + "<sprite name=creditIcon>";
		var damagePercentageString = "-"+(100*scamDamagePercentage).ToString() + "%";
		// A negative credit balance is shown as 0 in the scam text.
		int playerCredits = 0;
        if (playerManager.getCredit() > 0) { 
            playerCredits = playerManager.getCredit();
        }
		var scamText = LocalHelper.GetScamLocalizedText(playerCredits, damagePercentageString);
		var sacrifcieDamageString = LocalHelper.GetSacrificeLocalizedText("-"+(100*sacrificeDamagePercentage).ToString() + "%");
        var tributeActString = LocalHelper.GetLocalizedTextInTable("tribute_act", "UILocal");
        header.SetText(tributeActString);

		tributeText.SetText(tributeString);
		this.scamText.SetText(scamText);
		this.sacrificeText.SetText(sacrifcieDamageString);
        

		// Paying stays enabled when credits exactly equal the tribute and is disabled only below
		// it.
		if (playerManager.getCredit() < tribute) {
			SacrificeCreditGameObject.gameObject.GetComponent<Button>().interactable = false;
		}
    }
    
    /// <summary>
    /// Called from transition so that no second choice can be made during the four-second wait.
    /// </summary>
    void disableAllOptions()
    {
        SacrificeCreditGameObject.gameObject.GetComponent<Button>().interactable = false;
        SacrificHPGameObject.gameObject.GetComponent<Button>().interactable = false;
        ScamGameObject.gameObject.GetComponent<Button>().interactable = false;
    }
    IEnumerator startSeq()
    {
        yield return new WaitForSeconds(1.5f);
        greetingTrigger.OnUse();
    }
	public void SacrificeBlood() {
		sacrificeTrigger.OnUse();
		dealDamageToAllShips(sacrificeDamagePercentage);
	}
	
	public void SacrificeCredit() {
		paidTrigger.OnUse();
		playerManager.deductCredit(tribute);
		StartCoroutine("transition");
	}
	
	public void Scam() {
		// Outcomes up to 5 count as a failed scam: all current credits are removed and the larger
		// armor share is dealt. Higher outcomes let the player through as if the tribute had been
		// paid.
		var outcome = RandomManager.instance.encRandom.Next(0, 10);
        ReferenceManager.instance.achievementManager.TriggerGrifterAchievement();

        if (outcome <= 5) {
			scamTrigger.OnUse();
			var creditsToDeduct = playerManager.getCredit();
			
			playerManager.deductCredit(creditsToDeduct);
			string scamText = LocalHelper.GetValueForKeyInUI("scam_failed");
            _popupTextManager.spawnText(scamText, anchorText.transform, "string");
			dealDamageToAllShips(scamDamagePercentage);
		} else {
			string scamText = LocalHelper.GetValueForKeyInUI("scam_success");
            _popupTextManager.spawnText(scamText, shipAnchors[0].transform,"string");
            paidTrigger.OnUse();
			StartCoroutine("transition");
		}
	}
	
	/// <summary>
	/// Each ship loses the ceiling of the percentage times its current armor. For example, 0.3 × 17
	/// = 5.1 gives 6. The loop runs over shipData and indexes ships in parallel, so both must line
	/// up. The armor label is re-read from shipData after the damage is applied.
	/// </summary>
	void dealDamageToAllShips(float damagePercentage) {
        angryBG.SetActive(true);
        for (int i = 0; i < _shipManager.shipData.Count; i++)
		{
			int shipDamage = Mathf.CeilToInt(damagePercentage * _shipManager.getShipDataCurrentArmor(i)); 
            _popupTextManager.spawnText(" " + shipDamage.ToString() + " ", ships[i].transform, "string");
			_shipManager.addDamageToShip(i, shipDamage);
			ships[i].GetComponent<BaseUnit>().armorText_s.text = _shipManager.shipData[i].currentArmor.ToString();
			ships[i].GetComponent<Unit>().MarkAsDefending(null);
		}
        // The transition starts here, so SacrificeBlood and the failed scam do not start it
        // themselves.
        StartCoroutine("transition");
    }

	IEnumerator transition() {
        disableAllOptions();
        yield return new WaitForSeconds(4f);
		NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.BossReveal, true);
	}

    /// <summary>
    /// Only the act number is read; SaveData writes nothing back.
    /// </summary>
    public void LoadData(GameData data)
    {
        actNum = data.act;
    }

    public void SaveData(GameData data)
    {
    }

    public int LoadPriority()
    {
        return 0;
    }
}
