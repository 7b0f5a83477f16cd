/*
 * Handles the reality-anchor button, which spends one shard to repair armor on all player ship
 * units. Start disables the button when no shards are left, or else shows the repair amount in
 * helpText. Defense events start a looping outline pulse once a player unit's armor gets low. A
 * win disables the button with its own message.
 */
using DG.Tweening;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using TbsFramework.Players;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SacrificeShardButton : MonoBehaviour
{
    public PlayerManager playerManager;
    public Button button;

    public TextMeshPro helpText;

    public int repairValue = 4;
    public int actBonusValue = 2;

    public GameObject linePointer;

    private bool pulseActivated = false;

    public GameObject realityAnchorTutorial;

    private void Awake()
    {
        var image = GetComponent<Image>();
        // Copies the material so that the outline keyword and the pulse tween change this button's
        // material, not the shared asset.
        image.material = new Material(image.material);
    }

    void Start()
    {
        if (playerManager.getShardsNum() == 0)
        {
            disableButton();
        }
        else
        {
            var helpString = LocalHelper.GetRealityAnchorText(getRepairVal());
            helpText.text = helpString;
        }

        ReferenceManager.instance.gameManager.OnWin += GameManagerOnOnWin;
        ReferenceManager.instance.gameManager.UnitDefended += GameManagerOnUnitDefended;
    }

    private void GameManagerOnUnitDefended(object sender, AttackEventArgs e)
    {
        if (pulseActivated) return;
        if (e.Defender.PlayerNumber != 0) return;
        if (e.Defender.currentArmor <= 0) return;
        // The pulse starts only for player 0 units with armor above zero and at most a quarter
        // left; for example, 3 of 12 gives 0.25 and triggers it, while 4 of 12 does not.
        if (e.Defender.currentArmor/ (float)e.Defender.maxArmor <= 0.25)
        {
            activatePulse();
        }
    }

    public void activatePulse()
    {
        if (pulseActivated) return;
        if (!DialogueLua.GetVariable("reality_tut").asBool)
        {
            realityAnchorTutorial.SetActive(true);
        }
        pulseActivated = true;
        var go = this.gameObject;
        // Loops forever, tweening "_OutlineAlpha" to 1 over one second and back, and
        // pulseActivated ensures it is started only once.
        DOTween.To(() => go.GetComponent<Image>().materialForRendering.GetFloat("_OutlineAlpha"),
                x => go.GetComponent<Image>().materialForRendering.SetFloat("_OutlineAlpha", x), 1f, 1f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
    }
    
    

    private void GameManagerOnOnWin(object sender, System.EventArgs e)
    {
        disableButton(true);
    }

    public void disableButton(bool rewards = false)
    {
        button.interactable = false;
        GetComponent<Image>().materialForRendering.DisableKeyword("OUTBASE_ON");
        // The help text depends on the case: no shards gives the no-anchors text, rewards (passed
        // by the win handler) gives the rewards text, and any other call gives the "once" text.
        if (playerManager.getShardsNum() == 0)
        {
            var helpString = LocalHelper.GetLocalizedTextInTable("realityhint_not_available_no_anchors" ,"battle_local");
            helpText.text = helpString;
        }else
        {
            if (rewards)
            {
                var helpString = LocalHelper.GetLocalizedTextInTable("realityhint_not_available_rewards" ,"battle_local");
                helpText.text = helpString;
            }
            else
            {
                var helpString = LocalHelper.GetLocalizedTextInTable("realityhint_not_available_once" ,"battle_local");
                helpText.text = helpString;
            }
            
            
        }

        linePointer.SetActive(false);
    }

    public int getRepairVal()
    {
        // The repair grows with the act number; with the defaults, act 2 gives 4 + 2 × 2 = 8 armor
        // for each unit.
        return repairValue + actBonusValue * ReferenceManager.instance.gameManager.actNum;
    }
    public void sacrifice()
    {
        if (ReferenceManager.instance.gameManager.cardInteractionsDisabled) return;
        // The shard is removed before disableButton runs, so spending the last shard shows the
        // no-anchors message.
        playerManager.removeShard(1);
        ReferenceManager.instance.gameManager.sacrificButtonClicked();
        disableButton();
        var units = ReferenceManager.instance.cellGrid.GetPlayerShipUnits();
        foreach (var unit in units)
        {
            unit.replenishArmor(getRepairVal());
        }

        SoundEffectManager.instance.shipRepaired();
    }
}
