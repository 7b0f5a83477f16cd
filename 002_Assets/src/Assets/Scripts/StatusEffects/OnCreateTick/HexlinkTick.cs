using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Deals attackDamage*distance damage at the end of the player's turn
/// </summary>
public class HexlinkTick : BaseStatusEffect
{
    public GameObject link;
    public Unit actorUnit;
    LaserAnimation linkInst;

    public override void Start()
    {
        base.Start();
        linkInst = Instantiate(link, unit.transform.position, unit.transform.rotation).GetComponent<LaserAnimation>();
        linkInst.startObject = unit.gameObject;
        linkInst.endObject = actorUnit.gameObject;
        // The very long duration keeps the link visible until turnPlayerTurnEnded destroys it.
        linkInst.Fire(500000);

        //replace turnpasses normally, because doubling triple adding is annoying

        cellGridManager.PlayerTurnEnded += turnPlayerTurnEnded;
        
        

    }
    public void turnPlayerTurnEnded(object sender, System.EventArgs e){
        // The handler can still fire after Unity has destroyed this component, so a destroyed
        // instance returns at once.
        if (this == null){
            return;
        }
        base.turnEnded(sender, e);
        //remove visual effect
        if (linkInst != null){
            Destroy(linkInst.gameObject);
        }

        if (this.unit != null && this.unit.currentArmor > 0 && actorUnit != null && actorUnit.currentArmor > 0){
            // Damage grows with hex distance: attackDamage 3 at distance 4 passes 12 to
            // getAttackDamage.
            int damage = getAttackDamage(unit, attackDamage * unit.Cell.GetDistance(actorUnit.Cell));
            //deal no attack against secure
            unit.DefendHandler(actorUnit, damage, AttackType.OTHER, false);
        }
    }
    /// <summary>
    /// Kept empty so the turn is not counted twice.
    /// </summary>
    public override void turnEnded(object sender, System.EventArgs e)
    {
        //done in turnPlayerTurnEnded
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        cellGridManager.PlayerTurnEnded -= turnPlayerTurnEnded;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
