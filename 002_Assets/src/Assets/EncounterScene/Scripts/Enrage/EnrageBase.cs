/*
 * Gives a unit a switchable enraged state. Start gathers the shared managers and the unit, then
 * enrages at once if the enraged flag is already set. Enraging registers an effect, shows popup
 * text, raises onEnrageActivated, plays a sound, saves three material values and starts an endless
 * hue tween. stopEnrage undoes the effect, tween and material changes, then raises
 * onEnrageDisabled. The getters return the configured bonus percentages.
 */
using DG.Tweening;
using TbsFramework.Grid;
using TbsFramework.Units;
using UniversalSettings;
using UnityEngine;

public class EnrageBase : MonoBehaviour
{
    public GameObject enrageEffect;
    protected CellGrid cellGridManager;

    protected GameManager gm;
    protected TbsFramework.Units.Unit unit;
    protected PopupTextManager popupTextManager;

    public System.EventHandler onEnrageActivated;
    public System.EventHandler onEnrageDisabled;

    public float attackBonusPerc;
    public float healthBonusPerc;
    public bool enraged;

    private float originalGlow;
    private float originalHsvSaturation;
    private float originalHsvShift;

    protected virtual void Start()
    {
        cellGridManager = ReferenceManager.instance.cellGrid;
        gm = ReferenceManager.instance.gameManager;
        unit = GetComponent<TbsFramework.Units.Unit>();
        // Requires a child named EnrageEffect under the unit's orientation transform.
        enrageEffect = unit.unitOrientation.gameObject.transform.Find("EnrageEffect").gameObject;
        popupTextManager = ReferenceManager.instance.popupTextManager;
        // Comes after the lookups so enrage sees a non-null unit and popup manager.
        if (enraged)
        {
            enrage();
        }
    }

    public float getHealthMod()
    {
        return healthBonusPerc;
    }

    public float getDamageMod()
    {
        return attackBonusPerc;
    }

    public void enrage()
    {
        // A call made before Start has set unit does nothing.
        if(unit == null)
        {
            return; 
        }
        
        ReferenceManager.instance.effectsManager.AddEffect(unit, UnitEffectsManager.Enrage);

        enraged = true;

        string screenText = LocalHelper.GetValueForKeyInUI("enraged");
        popupTextManager.spawnText(screenText, transform.position);

        onEnrageActivated?.Invoke(this, System.EventArgs.Empty);

        SoundEffectManager.instance.enemyEnrage();

        // The current values are read before being overwritten so stopEnrage can put them back.
        originalGlow = unit.unitSprite.GetComponent<SpriteRenderer>().material.GetFloat("_Glow");
        originalHsvSaturation = unit.unitSprite.GetComponent<SpriteRenderer>().material.GetFloat("_HsvSaturation");
        originalHsvShift = unit.unitSprite.GetComponent<SpriteRenderer>().material.GetFloat("_HsvShift");
        unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_Glow", 1.2f);
        unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_HsvSaturation", 2f);
        // Tweens _HsvShift from its current value to 360 over one second and back, looping
        // forever. SetTarget(this) lets this.DOKill in stopEnrage find the tween.
        DOTween.To(() => unit.unitSprite.GetComponent<SpriteRenderer>().material.GetFloat("_HsvShift"), x => unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_HsvShift", x), 360, 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetTarget(this);
    }


    /// <summary>
    /// should only be called by Enrage classes
    /// </summary>
    public void stopEnrage()
    {
        // Repeated calls return here, so restoring and the disabled event happen once per enrage.
        if (!enraged)
            return;
        enraged = false;
        
        if(enrageEffect != null)
            enrageEffect.SetActive(false);

        ReferenceManager.instance.effectsManager.RemoveEffect(unit, UnitEffectsManager.Enrage);
        // Stops the hue tween before restoring, so it cannot write _HsvShift again afterwards.
        this.DOKill();
        unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_Glow", originalGlow);
        unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_HsvSaturation", originalHsvSaturation);
        unit.unitSprite.GetComponent<SpriteRenderer>().material.SetFloat("_HsvShift", originalHsvShift);
        
        onEnrageDisabled?.Invoke(this, System.EventArgs.Empty);
    }


    void Update()
    {

    }

    
}
