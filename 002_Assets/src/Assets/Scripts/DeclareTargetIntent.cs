/*
 * Shows an enemy unit's attack intent on the board: laser lines from the unit to its targets, a
 * damage or ability text, and, in tactical view, its turn-order number. Lines appear while the
 * pointer hovers over the unit, or as one-second pulses. When the aggro component reports a new
 * target, the lines are redrawn after a short delay, with popup text. Every line created is kept
 * in targetLine so that all hide paths can destroy it and drop entries whose objects are already
 * gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TbsFramework.Players.AI;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class DeclareTargetIntent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler{
    public GameObject targetLinePrefab;
    public GameObject targetLineTauntedPrefab;
    public bool targetLineEnabled = true;

    
    /// <summary>
    /// Last unit this intent points at. When it is null, showLine falls into the channeling branch.
    /// </summary>
    private Unit target;
    /// <summary>
    /// the target marker line that indicates the target of this unit
    /// </summary>
    public List<GameObject> targetLine;
    public TextMeshProUGUI damageText;
    public Aggro aggro;

    public Unit unit;
    public TextMeshProUGUI turnOrder;
    public bool hideTurnNumb;
    public MovementFreedomUnitSelection unitSelection;
    public List<Color> unitSelectionColors;

    /// <summary>
    /// Handle to the pending retarget coroutine, so a newer aggro change cancels the older one.
    /// </summary>
    Coroutine retargetingSeqInst;

    /// <summary>
    /// Handle to the pending timed hide, so only the latest pulse's one-second timer is running.
    /// </summary>
    Coroutine delayedHidSeqInst;
    
    /// <summary>
    /// While the pointer is over the unit, timed hides do nothing, so lines shown by hover stay
    /// until pointer exit.
    /// </summary>
    bool mouseInside = false;


    /// <summary>
    /// Caches the unit and aggro components and subscribes to aggro changes. OnDestroy
    /// unsubscribes.
    /// </summary>
    void Start(){
        unit = this.gameObject.GetComponent < Unit >();
        aggro = this.gameObject.GetComponent < Aggro >();
        unitSelection = ReferenceManager.instance.unitSelection;
        aggro.OnAggroChange += OnAggroChange;
    }


    /// <summary>
    /// Reacts only while lines are currently shown. It clears them and, unless the unit has no
    /// armor left, records the new target and schedules retargetingSeq, stopping any pending one.
    /// For example, with two changes 0.3 s apart, only the second sequence runs. A null aggroed
    /// unit clears target and schedules nothing.
    /// </summary>
    void OnAggroChange(object sender, AggroChangeArgs e){
        if (targetLine.Count != 0){
            foreach (var tline in targetLine){
                Destroy(tline);
            }

            targetLine.RemoveAll(item => item == null);


            //if dead dont retarget
            if (unit.currentArmor <= 0){
                return;
            }

            target = e.aggroedUnit;

            if (retargetingSeqInst != null){
                StopCoroutine(retargetingSeqInst);
            }


            if (e.aggroedUnit != null){
                retargetingSeqInst = StartCoroutine(retargetingSeq(e.aggroedUnit.gameObject));
            }
        }
    }

    /// <summary>
    /// After 0.75 s it clears lines again, turns the orientation toward the target, shows an "aggro
    /// changed" popup, draws the new line and hides it after one second.
    /// </summary>
    IEnumerator retargetingSeq(GameObject aggroedUnit){
        yield return new WaitForSeconds(0.75f);
        
        foreach (var tline in targetLine){
            Destroy(tline);
        }
        targetLine.RemoveAll(item => item == null);
        

        if (target != null && unit != null){
            var targetPosition =  target.transform.position - unit.unitOrientation.transform.position;
            targetPosition.Normalize();
                var angle = Mathf.Atan2(targetPosition.y, targetPosition.x) * Mathf.Rad2Deg;
                // The turn takes |angle| / 360 × 0.3 seconds, after a 0.1 s delay. For example, a
                // target straight up gives 90° and 0.075 s; straight left gives 180° and 0.15 s.
                // Atan2 stays within ±180°, so 0.15 s is the longest turn.
                unit.unitOrientation.transform.DOLocalRotate(
                    new Vector3(0,0,angle), 
                    Mathf.Abs(angle / 360 * 0.3f * 1.0f)
                    ).SetDelay(0.1f);
            
            ReferenceManager.instance.popupTextManager.spawnText(LocalHelper.GetLocalizedTextInTable("aggro_changed", "battle_local"), this.unit.gameObject.transform, "string");
            createLine(aggroedUnit);

            if (delayedHidSeqInst != null){
                StopCoroutine(delayedHidSeqInst);
            }
            // The timer gets a copy of the current lines, so lines added later are not removed by
            // it.
            delayedHidSeqInst = StartCoroutine(disableLine(1, new List<GameObject>(targetLine)));
        }
    }

    /// <summary>
    /// Clears only the stored target; any lines on screen stay.
    /// </summary>
    public void disableTargeting(){
        target = null;
    }


    /// <summary>
    /// Stores the target even when it returns early. Does nothing if there is no prefab, lines are
    /// disabled, lines are already showing, or the unit is disabled. Otherwise it draws one line
    /// and hides it after one second.
    /// </summary>
    public void pulseTarget(Unit target){
        this.target = target;
        targetLine.RemoveAll(item => item == null);
        if (targetLinePrefab == null || targetLineEnabled == false || targetLine.Count != 0 || unit.getIsDisabled()){
            return;
        }

        if (target == null){
            this.target = target;
            foreach (var tline in targetLine){
                Destroy(tline);
            }

            targetLine.RemoveAll(item => item == null);
            return;
        }

        createLine(target.gameObject);
        // Unity's overloaded equality makes this true once the component is destroyed, so no
        // coroutine is started on a destroyed object.
        if (this == null){
            return;
        }

        if (delayedHidSeqInst != null){
            StopCoroutine(delayedHidSeqInst);
        }
        delayedHidSeqInst = StartCoroutine(disableLine(1f, new List<GameObject>(targetLine)));
    }

    /// <summary>
    /// Same guards as pulseTarget, but draws one line per target, all hidden by a single shared
    /// one-second timer. An empty list draws nothing, yet the timer still hides the damage text.
    /// </summary>
    public void pulseTargets(List<Unit> targets){
        targetLine.RemoveAll(item => item == null);
        if (targetLinePrefab == null || targetLineEnabled == false || targetLine.Count != 0 || unit.getIsDisabled()){
            return;
        }

        foreach (var tline in targetLine){
            Destroy(tline);
        }

        targetLine.RemoveAll(item => item == null);

        foreach (var t in targets){
            createLine(t.gameObject);
        }
        if (this == null){
            return;
        }

        if (delayedHidSeqInst != null){
            StopCoroutine(delayedHidSeqInst);
        }
        delayedHidSeqInst = StartCoroutine(disableLine(1f, new List<GameObject>(targetLine)));
    }

    /// <summary>
    /// Uses the taunted prefab while aggro is taunted. The laser's endpoints are this unit and the
    /// target, and each line is recorded in targetLine so the hide paths can destroy it.
    /// </summary>
    public void createLine(GameObject target){
        if (this == null){
            return;
        }

        var line =
            Instantiate(aggro.taunted ? targetLineTauntedPrefab : targetLinePrefab, new Vector3(0, 0, 0),
                Quaternion.identity);
        line.GetComponent < LaserAnimation >().startObject = this.gameObject;
        line.GetComponent < LaserAnimation >().endObject = target.gameObject;
        targetLine.Add(line);
    }



    /// <summary>
    /// Unlike the two-argument version, it takes its own snapshot before waiting and leaves the
    /// damage text visible.
    /// </summary>
    IEnumerator disableLine(float delay){
        var targetLinesTemp = new List<GameObject>(targetLine);
        yield return new WaitForSeconds(delay);
        if (mouseInside == false){
            foreach (var tline in targetLinesTemp){
                targetLine.Remove(tline);
                Destroy(tline);
            }

            targetLine.RemoveAll(item => item == null);
        }
    }

    /// <summary>
    /// Removes only the given lines, keeping any created after the timer started. It is skipped
    /// entirely while the pointer is inside.
    /// </summary>
    IEnumerator disableLine(float delay, List<GameObject> lines){
        yield return new WaitForSeconds(delay);

        if (mouseInside == false){
            foreach (var tline in lines){
                targetLine.Remove(tline);
                Destroy(tline);
            }

            targetLine.RemoveAll(item => item == null);
            
            if(damageText != null){
                damageText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// unitOrderNum returns -1 for units with no order, so nothing is shown for them. Order numbers
    /// start at 1 and map to colors[n-1]. Any number beyond the list uses the last color: with 3
    /// colors, order 5 is drawn in the third color.
    /// </summary>
    public void showOrderNum(){
        if (unitSelection == null){
            return;
        }

        if (unit == null){
            return;
        }

        var orderIndex = unitSelection.unitOrderNum(unit);
        if (orderIndex != -1){
            if (hideTurnNumb){
                return;
            }

            turnOrder.gameObject.SetActive(true);
            turnOrder.text = orderIndex + "<sprite name=\"turn\">";
            turnOrder.color = orderIndex > unitSelectionColors.Count
                ? unitSelectionColors.Last()
                : unitSelectionColors[orderIndex - 1];
        }
    }

    /// <summary>
    /// Removes the channel effect first, so it comes back only if the no-target branch applies.
    /// Ability text is set before the enable checks, so it appears even when lines are disabled.
    /// </summary>
    public void showLine(bool tacticalViewMode = false){
        
        ReferenceManager.instance.effectsManager.RemoveEffect(unit, UnitEffectsManager.Channel);
        
        if (unit != null && unit._attackAIAction != null && unit._attackAIAction.selectedAbility != null &&
            unit._attackAIAction.selectedAbility.showAbilityText){
            damageText.gameObject.SetActive(true);
            damageText.text = unit._attackAIAction.selectedAbility.getAbilityText(null);
        }
        if ((targetLineEnabled) == false || (this == null) || unit.getIsDisabled()){
            return;
        }

        // Clears earlier lines, the texts and dimming before drawing again, so repeated hovers do
        // not stack lines.
        hideLine();

        if (unitSelectionColors == null){
            unitSelection = ReferenceManager.instance.unitSelection;
        }

        if (tacticalViewMode){
            showOrderNum();
        }

        // Board-wide ability: draws a line to every aggroed unit and tints each white. Damage is
        // computed against the first aggroed unit, or null when there are none, and shown only if
        // nonzero or forced.
        if (unit != null && unit._attackAIAction != null && unit._attackAIAction.selectedAbility != null &&
            unit._attackAIAction.selectedAbility.boardAOE){
            foreach (var ui in aggro.getAggroedUnit()){
                createLine(ui.gameObject);
                ui.unitSprite.GetComponent < SpriteRenderer >().material.SetColor("_Color", Color.white);
            }

            if (damageText != null){
                Unit defender = null;
                var aggroeds = aggro.getAggroedUnit();
                if (aggroeds.Count > 0){
                    defender = aggroeds[0];
                }
                
                if (unit._attackAIAction.selectedAbility.getAttackDamage(defender) != 0 ||
                    unit._attackAIAction.selectedAbility.forceShowDamage){
                    damageText.gameObject.SetActive(true);
                    damageText.text = unit._attackAIAction.selectedAbility.getAttackDamageText(defender);
                }
            }
        }
        else if (this != null && aggro.selectedTarget != null && targetLineEnabled){
            target = aggro.selectedTarget;
            createLine(target.gameObject);
            if (ReferenceManager.instance.gameManager.unitSelected != null && ReferenceManager.instance.gameManager.cellHighlighted != null && ReferenceManager.instance.gameManager.unitSelected.Cell == ReferenceManager.instance.gameManager.cellHighlighted){
                ReferenceManager.instance.gameManager.unitSelected.unitSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);    
            }
            
            if (damageText != null){
                damageText.gameObject.SetActive(true);
                damageText.text = unit._attackAIAction.selectedAbility.getAttackDamageText(target);
            }
        }
        else if (this != null && target == null && targetLineEnabled){
            damageText.gameObject.SetActive(true);
            // Casting through object compiles for any unit type and throws at runtime if the unit
            // is not a BaseUnit.
            var character = (BaseUnit)(object)unit;
            if (character.passive == false && character.isBoss == false){
                damageText.text = "<sprite name=\"channeling\">";
                ReferenceManager.instance.effectsManager.AddEffect(unit, UnitEffectsManager.Channel);
            }
            
        }
        
    }

    /// <summary>
    /// Draws a line to the given unit and shows its damage only when nonzero, then tints this
    /// unit's sprite white. Earlier lines are cleared only while lines are enabled.
    /// </summary>
    public void showLine(Unit t){
        if (targetLineEnabled){
            hideLine();
        }

        if (this != null && t != null && targetLineEnabled && unit.getIsDisabled() == false){
            createLine(t.gameObject);
            if (damageText != null && unit._attackAIAction.selectedAbility.getAttackDamage(t) != 0){
                damageText.gameObject.SetActive(true);
                damageText.text = unit._attackAIAction.selectedAbility.getAttackDamageText(t);
            }
            unit.unitSprite.GetComponent < SpriteRenderer >().material.SetColor("_Color", Color.white);
        }
    }

    /// <summary>
    /// Points the line at a projection object instead of the unit, while damage is still computed
    /// against the unit. Existing lines are not cleared first, and the unit is undimmed only
    /// temporarily.
    /// </summary>
    public void showLine(Unit t, GameObject targetProjection){
        if (this != null && t != null && targetLineEnabled && unit.getIsDisabled() == false){
            createLine(targetProjection);
            if (damageText != null && unit._attackAIAction.selectedAbility.getAttackDamage(t) != 0){
                damageText.gameObject.SetActive(true);
                damageText.text = unit._attackAIAction.selectedAbility.getAttackDamageText(t);
            }

            ((BaseUnit)(object)unit).unDimTemporary();
        }
    }

    /// <summary>
    /// Destroys every tracked line, hides the damage and turn-order texts and resets dimming.
    /// Called from OnDestroy so this unit's lines do not outlive it.
    /// </summary>
    public void hideLine(){
        foreach (var tline in targetLine){
            Destroy(tline);
        }

        targetLine.RemoveAll(item => item == null);

        if (damageText != null){
            damageText.gameObject.SetActive(false);
        }

        turnOrder.gameObject.SetActive(false);

        ((BaseUnit)(object)unit).dimUnitReset();
    }


    void OnDestroy(){
        hideLine();
        if (aggro != null){
            aggro.OnAggroChange -= OnAggroChange;
        }
    }

    void Update(){
    }

    /// <summary>
    /// mouseInside is set after drawing, and any timed hide that fires while it is true leaves the
    /// lines in place.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData){
        showLine();
        mouseInside = true;
    }

    public void OnPointerExit(PointerEventData eventData){
        if (targetLineEnabled){
            hideLine();
        }

        if (unit != null && unit._attackAIAction != null && unit._attackAIAction.selectedAbility != null &&
            unit._attackAIAction.selectedAbility.showAbilityText){
            hideLine();
        }
        mouseInside = false;
    }
}
