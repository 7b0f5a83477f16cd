using System.Linq;
using TbsFramework.Units;
using DG.Tweening;
using RNGNeeds;
using UnityEngine;

//Neutron amplifier artifact, The player actor unit gains damage modifier for each radioactive tick on the grid
public class NeutronAmplifier : ArtifactBase, CardDamageModifierInterface
{ 
    public override Card.CardFaction GetArtifactFaction()
    {
        return Card.CardFaction.DOMINION;
    }

    /// <summary>
    /// Adds one damage per radioactive tick anywhere on the grid, whichever unit carries it; three
    /// ticks give +3. Only the owning unit's attacks get the bonus.
    /// </summary>
    public int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card)
    {
        if(!isActive()) return 0;

        //check if the actor unit is the owner of the artifact, otherwise return 0 damage modifier
        if(actorUnit != unit) return 0;

        //return the number of radioactive ticks
        return gameManager.cellGridManager.GetTicks().Count(s => s.getInternalID() == "radioactivetick");
    }

    public override Card.CardRarity getArtifactRarity()
    {
        return Card.CardRarity.RARE;
    }
}
