/*
 * Gives a unit a one-time stasis field in place of dying. Instances register in ReferenceManager's
 * sparePartsStases list when enabled and leave it when disabled or destroyed. When NoTimeToDie is
 * called for this unit while isActive, it raises the field: the unit is disabled, its armor is
 * floored at 1, its movement points are zeroed, and newTurn is subscribed to TurnEnded. newTurn
 * counts down on the owner's turns. When the count reaches zero it closes the field, re-enables
 * the unit and, after a second, repairs armor and shield. If another registered unit already has a
 * field up, both units are destroyed through deathSignal.
 */
using System;
using System.Collections;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using TbsFramework.Units;
using UnityEngine;

using Unity.Mathematics;
using TMPro;

public class SparePartsStasis : MonoBehaviour, Destroyable
{
    public GameObject stasisFieldPrefab;
    /// <summary>
    /// Number of counted turns the field lasts; the countdown resets to this value on enable and
    /// after every expiry.
    /// </summary>
    public int turnsDuration = 2;
    public int repairArmorValue = 5;
    public int repairShieldValue = 5;
    private int turnsActive = 2;
    public TextMeshProUGUI counter;
    public PopupTextManager popupTextManager;
    protected GameManager gameManager;
    public Unit unit;
    protected CLogger logger;
    /// <summary>
    /// Raised just before the field is built, when the field activates.
    /// </summary>
    public EventHandler OnStasisField;

    public bool isActive = false;
    
    private GameObject stasisField;
    private GameObject hpPanel;

    void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        unit = GetComponent<Unit>();
        popupTextManager = ReferenceManager.instance.popupTextManager;
        gameManager = ReferenceManager.instance.gameManager;
        // The unit must have a child named CanvasSmall; it is hidden while the field is up and
        // shown again on release.
        hpPanel = unit.gameObject.transform.Find("CanvasSmall").gameObject;
        
        ReferenceManager.instance.effectsManager.AddEffect(unit,UnitEffectsManager.SpareStasis);
    }

    void Update()
    {
    }
    public void OnEnable()
    {
        ReferenceManager.instance.subscribeInterface(this.gameObject);
        turnsActive = turnsDuration;
        counter.text = turnsActive.ToString();
        //add self to the game spare part list;
        ReferenceManager.instance.sparePartsStases.Add(this);
    }

    public void OnDisable()
    {
        //remove self from the game spare part list;
        ReferenceManager.instance.sparePartsStases.Remove(this);

        
    }

    void OnDestroy()
    {
        gameManager.cellGridManager.TurnEnded -=  newTurn;
        ReferenceManager.instance.unSubscribeInterface(gameObject);
        ReferenceManager.instance.sparePartsStases.Remove(this);
    }

    public void newTurn(System.Object sender, System.EventArgs e)
    {
        // Only turn ends during which the unit's owner is the current player count. With
        // turnsDuration 2, the counter shows 2, then 1, and the next counted turn end brings it to
        // 0 and releases the unit.
        if (gameManager.cellGridManager.CurrentPlayerNumber == unit.PlayerNumber)
        {
            turnsActive--;
            counter.text = turnsActive.ToString();
            //counter damage text
            popupTextManager.ultimateTextDamageManager.Add("-1",counter.transform,"string");
            if (turnsActive <= 0)
            {
                unit.disabledThisCombat = false;
                unit.statisFieldEnabled = false;
                
                
                counter.gameObject.SetActive(false);

                if (stasisField != null)
                {
                    foreach (Animator r in stasisField.GetComponentsInChildren<Animator>())
                    {
                        r.ResetTrigger("close");
                        r.SetTrigger("close");
                    }
                }


                // Unsubscribing stops the countdown, and turnsActive is reset so a later
                // activation starts from the full duration.
                gameManager.cellGridManager.TurnEnded -= newTurn;
                hpPanel.SetActive(true);
                StartCoroutine(destroyStasisEffect());
                turnsActive = turnsDuration;
            }
        }
    }

    /// <summary>
    /// Ends the stasis at once, with no repair: it stops the countdown, clears the unit flags,
    /// removes the field and makes the unit self-destruct.
    /// </summary>
    public void deathSignal()
    {
        gameManager.cellGridManager.TurnEnded -= newTurn;
        unit.disabledThisCombat = false;
        unit.statisFieldEnabled = false;
        counter.gameObject.SetActive(false);
        Destroy(stasisField);
        unit.selfDestruct();
    }

    /// <summary>
    /// The one-second wait lets the close animation play before the field is destroyed; the unit
    /// then regains repairArmorValue armor and repairShieldValue shield (5 each by default).
    /// </summary>
    IEnumerator destroyStasisEffect()
    {
        yield return new WaitForSeconds(1);
        Destroy(stasisField);
        counter.text = turnsDuration.ToString();
        unit.replenishArmor(repairArmorValue);
        unit.replenishShield(repairShieldValue);
        
    }
    
    public bool NoTimeToDie(Unit impactedUnit, bool forcedStasis = false)
    {
        // Returns true without any effect when this stasis is inactive or the impacted unit
        // belongs to another stasis.
        if (!isActive || impactedUnit != unit)
            return true;
        
        // A second field cannot coexist with another one. If any other registered stasis has its
        // unit in a field, both units are destroyed and the method returns true.
        foreach (var s in ReferenceManager.instance.sparePartsStases)
        {
            if (s != this && s.unit.statisFieldEnabled)
            {
                s.deathSignal();
                deathSignal();
                return true;
            }
        }
        
        OnStasisField?.Invoke(this,EventArgs.Empty);

        SoundEffectManager.instance.stasisUp();
        
        logger.Info("Ship stasis field activated");
        unit.disabledThisCombat = true;
        unit.statisFieldEnabled = true;
        popupTextManager.ultimateTextDamageManager.Add("Stasis field",unit.transform,"string");
        // Armor is floored at 1, so a unit at -3 armor is held at 1 for the duration.
        unit.currentArmor = Math.Max(1,unit.currentArmor);
        unit.MovementPoints = 0;
        stasisField = Instantiate(stasisFieldPrefab, unit.gameObject.transform.position,quaternion.identity);
        stasisField.transform.SetParent(unit.transform);
        
        counter.gameObject.SetActive(true);
        hpPanel.SetActive(false);
        // Subscribing here starts the countdown; every path that ends the field removes this
        // handler.
        gameManager.cellGridManager.TurnEnded += newTurn;

        return false;
    }
}
