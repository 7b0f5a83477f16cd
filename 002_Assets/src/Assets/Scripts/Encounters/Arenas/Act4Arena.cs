/*
 * Runs a boss arena on a countdown. Each time a player turn starts, the counter drops and is shown
 * as an alert. When it reaches zero, the boss sprite starts blinking and an ambience plays. On the
 * arena's turn, Act reads the same counter: at zero it stops the blink, plays the boss animation
 * and tentacles, and damages every attackable unit. It then resets the countdown and raises the
 * damage. init must run first, because it subscribes the turn handler, and updateText redraws the
 * label after each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PixelCrushers.DialogueSystem;
using TbsFramework.Cells;
using UnityEngine;
using TMPro;
using UnityEngine.Rendering.Universal;
using Random = UnityEngine.Random;

public class Act4Arena : ArenaBase
{
    /// <summary>
    /// Turns left before the strike, shown as T-n; with the default 2, the first player turn drops
    /// it to 1 and the second to 0.
    /// </summary>
    public int counter = 2;
    /// <summary>
    /// Value counter is reset to after each strike.
    /// </summary>
    public int turnsToAct = 2;
    public int damage = 6;
    
    /// <summary>
    /// Added to damage after each strike; with the defaults the hits go 6, 9, 12.
    /// </summary>
    public int damageInc = 3;
    public ParticleSystem particles;
    public TextMeshPro text;
    
    
    public GameObject tentacles;
    
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void init()
    {
        StartCoroutine(nameof(initAnimation));
        ReferenceManager.instance.cellGrid.PlayerTurnStarted += CellGridOnPlayerTurnStarted;
    }

    private void CellGridOnPlayerTurnStarted(object sender, EventArgs e)
    {
        counter--;
        DialogueManager.ShowAlert("T-"+counter.ToString());
        // Zero means the strike lands on the next Act; the blink loops until Act kills it by its
        // id.
        if (counter == 0)
        {
            Material mat = ReferenceManager.instance.bossAnim.gameObject.GetComponent<SpriteRenderer>().material;
            SoundEffectManager.instance.greedDeityAmbience();

            // Tweens the shader blend from its current value to 0.073 over one second and back,
            // tagged bossBlink so Act can stop it.
            DOTween.To(() => mat.GetFloat("_HitEffectBlend"), x => mat.SetFloat("_HitEffectBlend", x), 0.073f, 1f).SetEase(Ease.InOutQuad)
                .SetLoops(-1, LoopType.Yoyo).SetId("bossBlink");
        }   
        else
        {
            // Any non-zero count stops the ambience started at zero.
            SoundEffectManager.instance.greedDeityAmbienceStop();
        }
        updateText();
    }

    public IEnumerator initAnimation()
    {
        yield return new WaitForSeconds(1);
        text.gameObject.SetActive(true);
        // The Severed layout moves the label to a fixed y of 1.537, keeping its x.
        if (ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Severed)
        {
            var namePos = text.gameObject.GetComponent<RectTransform>().anchoredPosition;
            text.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(namePos.x, 1.537f);
        }
        updateText();
    }

    public void updateText()
    {
        String updatedText =  "T-" + counter.ToString() + " --> <style=damage>"+damage.ToString()+"</style><sprite name=\"damageIcon\">";
        if (counter == 0)
        {
            // The pulsered wrapper marks the turn the strike will land.
            updatedText = "<pulsered>"+updatedText+"</pulsered>";
        }
        text.text = updatedText;
    }
    
    public override IEnumerator Act()
    {
        // The boss doesn't care friendlyfire, it deals damage to all units
        if (counter == 0)
        {
            DOTween.Kill("bossBlink");
            ReferenceManager.instance.bossAnim.gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_HitEffectBlend", 0);
            ReferenceManager.instance.bossAnim.ResetTrigger("damage_taken");
            ReferenceManager.instance.bossAnim.SetTrigger("damage_taken");
            yield return new WaitForSeconds(0.5f);
            ReferenceManager.instance.bossAnim.ResetTrigger("damage_taken");
            ReferenceManager.instance.bossAnim.SetTrigger("damage_taken");
            tentacles.SetActive(true);
            yield return new WaitForSeconds(1f);
            SoundEffectManager.instance.eldritchDamage();
            // The units are copied to an array before damage is dealt, so the loop walks a fixed
            // set.
            foreach (var unit in gm.cellGridManager.GetAllAttackableUnitsWithPayload().ToArray())
            {
                // No actor is passed, so card modifiers see a null actor; the amount is floored at
                // 0.
                unit.DefendHandler(null, getAttackDamage(damage, (BaseUnit)unit), AttackType.ENVIRONMENTAL);
            }
            ReferenceManager.instance.bossAnim.ResetTrigger("damage_taken");
            ReferenceManager.instance.bossAnim.SetTrigger("damage_taken");
            SoundEffectManager.instance.genericDamage();
            yield return new WaitForSeconds(1f);
            // Restarts the countdown and grows the hit, e.g. counter 0 becomes 2 and damage 6
            // becomes 9, then refreshes the label.
            counter = turnsToAct;
            damage += damageInc;
            updateText();
        }
        // Cleared on both paths, so anything waiting on acting sees the arena's turn end.
        acting = false;
    }
}
