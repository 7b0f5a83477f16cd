/*
 * Pays 20 credits, animated from the defender's position, whenever a corpse is destroyed by
 * anything other than expiry. Null units and the four minion names are skipped. It also disables
 * discounts, allows every credit addition while creditModifier returns 0, and shows the act's
 * bound tribute as extra info.
 */
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

public class BindingAgreementBM : BattleModifierBase, DiscountsAvailability, CreditAdditionModifier
{
    PlayerManager _playerManager;
    private List<string> corpseMinions = new List<string>();
    
    public override void Initialize()
    {
        gm.OnCorpseDestroyed += OnCorpseDestroyed;
        _playerManager = ReferenceManager.instance.playerManager;
        corpseMinions.Add("boomball");
        corpseMinions.Add("corruptionball");
        corpseMinions.Add("poisonball");
        corpseMinions.Add("asteroids");
    }

    public void OnCorpseDestroyed(object sender, AttackEventArgs e)
    {
        // sender is cast directly to BaseUnit, so a null sender reaches takeCredit and stops at
        // its null check.
        if(e.AttackType!=AttackType.EXPIRY)
            takeCredit((BaseUnit)sender,e);
    }
    
    void takeCredit(BaseUnit unit, AttackEventArgs e)
    {
        if(unit == null)
            return;
        if(corpseMinions.Contains(unit.UnitName))
            return;
            
        _playerManager.addCredit_animated(20,e.DefenderUnitTransform.position);
        blink();
    }

    public override bool conditionMet()
    {
        return navigationManager.IsBattleScene();
    }

    public bool discountsAllowed()
    {
        return false;
    }

    public override string GetExtraInfo()
    {
        // Combines a localized label, the tribute value and an inline credit sprite tag.
        var v = ReferenceManager.instance.playerManager.GetBoundTributeForAct();
        return LocalHelper.GetLocalizedTextInTable("tribute_note", "UILocal")+" "+ v + "<sprite name=creditIcon>";
    }

    public bool canAddCredit(int credit)
    {
        return true;
    }

    public int creditModifier(int credit)
    {
        return 0;
    }
}
