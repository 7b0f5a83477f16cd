/*
 * Gives a player ship a reprieve from destruction. NoTimeToDie catches the hit, keeps the ship at
 * 1 or more armor, disables it for combat, spawns a stasis visual and subscribes newTurn to the
 * grid's TurnEnded event. Each end of the owner's turn counts the timer down on the counter text.
 * At zero the visual closes, the handler unsubscribes, and destroyStasisEffect runs a second later
 * to remove the effect and tell the game manager. isActive is the switch that ships share, since a
 * non-forced activation clears it on every player ship.
 */
using System;
using GalvoLia.Common.Patterns;
using GalvoLia.CLog.Core;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;


public class ShipDestroyedStasisField : MonoBehaviour, Destroyable
{
    public int turnsDuration = 3;
    public GameObject stasisFieldPrefab;
    public TextMeshProUGUI counter;
    public PopupTextManager popupTextManager;
    protected GameManager gameManager;
    public Unit unit;
    protected CLogger logger;


    /// <summary>
    /// Remaining turns. Both activation and expiry reset it to turnsDuration, so this starting
    /// value is used only if neither has happened.
    /// </summary>
    private int turnsActive = 3;
    public bool isActive;
    private GameObject stasisField;

    private GameObject hpPanel;

    /// <summary>
    /// Set from the forced argument of the latest activation. When it is true, expiry leaves
    /// isActive on, so the field can trigger again.
    /// </summary>
    public bool forcedStasis;

    public EventHandler OnStasisField;

    private void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        unit = GetComponent<Unit>();    
        popupTextManager = ReferenceManager.instance.popupTextManager;
        gameManager = ReferenceManager.instance.gameManager;
        
        hpPanel = unit.gameObject.transform.Find("CanvasSmall").gameObject;
        // When the difficulty mods disable stasis, the field is switched off for this ship.
        // Otherwise the stasisfield battle mod is registered.
        if (!ReferenceManager.instance.difficultyModManager.StasisDisabled())
        {
            ReferenceManager.instance.battleModManager.addMod("stasisfield");
        }
        else
        {
            isActive = false;
        }
    }

    void Update()
    {
        
    }

    public void OnEnable()
    {
        ReferenceManager.instance.subscribeInterface(this.gameObject);
    }

    void OnDestroy()
    {
        ReferenceManager.instance.unSubscribeInterface(this.gameObject);
        turnsActive = turnsDuration;
        counter.text = turnsActive.ToString();
    }

    public void newTurn(object sender, EventArgs e)
    {
        // Only turn ends whose current player owns this ship count down. Example with
        // turnsDuration 3 and several ships: the counter goes 3, 2, 1, then 0 on the third such
        // turn, which expires the field.
        if (gameManager.cellGridManager.CurrentPlayerNumber == unit.PlayerNumber)
        {
            // With at most one player ship left, the whole remaining count is dropped at once and
            // shown as a single popup.
            if (gameManager.cellGridManager.GetPlayerShipUnits().Count <= 1)
            {
                counter.text = "0";
                popupTextManager.ultimateTextDamageManager.Add("-" + turnsActive.ToString(), counter.transform);
                turnsActive = 0;
            }
            else
            {
                turnsActive--;
                counter.text = turnsActive.ToString();
                popupTextManager.ultimateTextDamageManager.Add("-1", counter.transform);
            }
            

            if (turnsActive <= 0)
            {
                if (!forcedStasis)
                    isActive = false;
                unit.disabledThisCombat = false;
                unit.statisFieldEnabled = false;
                counter.gameObject.SetActive(false);

                foreach (var anim in stasisField.GetComponentsInChildren<Animator>())
                {
                    anim.ResetTrigger("close");
                    anim.SetTrigger("close");
                }
                    

                // Unsubscribing stops further countdowns. NoTimeToDie subscribes again on the next
                // activation.
                gameManager.cellGridManager.TurnEnded -= newTurn;
                hpPanel.SetActive(true);

                // Because of this one-second delay, the close trigger set above has that long to
                // play before the visual is removed.
                Invoke(nameof(destroyStasisEffect), 1f);
                turnsActive = turnsDuration;
            }
        }
    }

    void destroyStasisEffect()
    {
        ReferenceManager.instance.effectsManager.RemoveEffect(unit, UnitEffectsManager.Stasis);

        gameManager.shipExitedStasis(unit);

        Destroy(stasisField);
    }

    /// <summary>
    /// Returns true when the field does not apply, meaning it is inactive or another unit was hit.
    /// Returns false once it has caught this ship.
    /// </summary>
    public bool NoTimeToDie(Unit impactedUnit, bool forced = false)
    {
        if (isActive == false || impactedUnit != unit) // if S.F. not active disregard
        {
            return true;
        }

        forcedStasis = forced;

        // A normal activation uses up the field for the whole side: every player ship's field is
        // switched off and the battle mod is removed. Forced activations skip this.
        if (!forced)
        {
            foreach (var ship in ReferenceManager.instance.cellGrid.GetPlayerShipUnits())
            {
                var shipStasisField = ship.gameObject.GetComponent<ShipDestroyedStasisField>();
                if (shipStasisField != null)
                    shipStasisField.isActive = false;
            }
            ReferenceManager.instance.battleModManager.removeMod("stasisfield");
        }

        OnStasisField?.Invoke(this, EventArgs.Empty);

        SoundEffectManager.instance.stasisUp();
        
        turnsActive = turnsDuration;
        gameManager.shipEnteredStasis(impactedUnit);
        logger.Info("Ship stasis field activated");
        unit.disabledThisCombat = true;
        unit.statisFieldEnabled = true;

        string stas = LocalHelper.GetLocalizedTextInTable("Stasis", "Keywords_name_local");
        popupTextManager.ultimateTextDamageManager.Add(stas, unit.gameObject.transform);

        // Armor of zero or below is raised to 1, so -4 becomes 1, while a positive value is kept.
        unit.currentArmor = Math.Max(1, unit.currentArmor); // can only activate stasis with 1hp
        unit.MovementPoints = 0;
        stasisField = Instantiate(stasisFieldPrefab, unit.gameObject.transform.position, Quaternion.identity);
        // Parented to the unit, the visual follows the ship. destroyStasisEffect later destroys it
        // through this reference.
        stasisField.transform.SetParent(unit.transform);
        counter.gameObject.SetActive(true);

        hpPanel.SetActive(false);
        counter.text = turnsActive.ToString();
        gameManager.cellGridManager.TurnEnded += newTurn;

        ReferenceManager.instance.effectsManager.AddEffect(unit, UnitEffectsManager.Stasis);

        return false;
    }
}
