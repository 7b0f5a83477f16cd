using TbsFramework.Units;
using DG.Tweening;
using UnityEngine;

//Radioactive shield artifact, When the player's unit is damaged, add radiactive tick to the unit that damaged player's unit
public class RadioactiveShield : ArtifactBase 
{
    public override void Initialize()
    {
        base.Initialize();
        unit.UnitAttacked += unitWasDamaged;
    }
    private void OnDestroy()
    {
        if(unit != null)
            unit.UnitAttacked -= unitWasDamaged;
    }

    //When the player's unit is damaged
    public void unitWasDamaged(object sender, AttackEventArgs e)
    {
        if(!isActive()) return;
        // Damage with no attacking unit is ignored.
        if (e.Attacker == null)
        {
            return;
        }
        var attackerRadTick = e.Attacker.gameObject.GetComponentInChildren<RadioactiveTick>();
        if (attackerRadTick == null)
        {
            attackerRadTick = (RadioactiveTick) tickManager.addStatus(e.Attacker.gameObject.GetComponent<Unit>(), "radioactivetick");
            // Only a newly created tick gets skipTurn; an existing tick simply gains a stack.
            // Every hit adds one stack.
            attackerRadTick.skipTurn = true;
        }

        popupName();
        attackerRadTick.addStack(1);
    }

    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.DOMINION;
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
