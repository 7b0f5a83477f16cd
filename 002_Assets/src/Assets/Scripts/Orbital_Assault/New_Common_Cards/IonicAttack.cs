/*
 * Curse card that hurts the player's side. Whenever this card is among the cards discarded from
 * hand at end of turn, every player ship unit with a payload takes attackDamage with no attacking
 * unit. Playing it only runs the base action and charges heat.
 */
using System;
using System.Linq;
using Mirror;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI;
using TbsFramework.UI.Tooltips;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
public class IonicAttack : Card
{
    public override void Start()
    {
        base.Start();

        if (gm != null)
        {
            gm.BeforePlayerEndTurnHandDiscard += this.GmOnBeforePlayerEndTurnHandDiscard;
        }
    }

    void GmOnBeforePlayerEndTurnHandDiscard(object sender, PlayTurnDiscardEvents e)
    {
        if (e.cards.Contains(this))
        {
            // ToArray copies the units before any damage is dealt, and null entries are skipped.
            var playerShipUnitsWithPayload = gm.cellGridManager.GetPlayerShipUnitsWithPayload().ToArray();
            foreach (Unit u in playerShipUnitsWithPayload)
            {
                if (u == null)
                {
                    continue;
                }

                // The raw attackDamage field is used rather than getAttackDamage, with null as the
                // attacker and AttackType.OTHER.
                u.DefendHandler(null, attackDamage, AttackType.OTHER, false);
            }
        }    
    }

    public override void cardAction()
    {
        base.cardAction();
        addHeatCost();
    }

    public override void applyDamage(object sender, EventArgs e)
    {
    }

    public override void upgradeCard()
    {
        base.upgradeCard();
    }

    public override CardType getCardType()
    {
        return CardType.CURSE;
    }

    public override CardRarity getCardRarity()
    {
        return CardRarity.COMMON;
    }

    public override CardFaction GetCardFaction()
    {
        return CardFaction.JINXED;
    }
}
