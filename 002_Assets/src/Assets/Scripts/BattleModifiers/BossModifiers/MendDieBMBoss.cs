/*
 * On pick-up, adds two dice whose values come from encRandom.Next(1, 7). Because conditionMet is
 * always true, Initialize runs in every scene: it caches the ship and dice managers and subscribes
 * to OnDiceUsed. After that, each used die repairs all ships by 4 and blinks the slot 1.2 seconds
 * later.
 */
using System;
using PixelCrushers.DialogueSystem;

public class MendDieBMBoss : BattleModifierBase
{
    private ShipManager shipManager;
    private DiceManager diceManager;

    public override bool conditionMet()
    {
        return true;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();


        var val = RandomManager.instance.encRandom.Next(1, 7);
        var gm = ReferenceManager.instance.gameManager;

        gm.diceManager.addDice(ReferenceManager.instance.gameManager.diceManager.createDice(val));


        var val2 = RandomManager.instance.encRandom.Next(1, 7);
        gm.diceManager.addDice(gm.diceManager.createDice(val2));
    }

    public override void Initialize()
    {
        shipManager = ReferenceManager.instance.shipManager;
        diceManager = ReferenceManager.instance.diceManager;

        // onDiceUsed relies on the managers cached just above, so they are assigned before
        // subscribing.
        diceManager.OnDiceUsed += onDiceUsed;
    }

    public void onDiceUsed(object sender, EventArgs e)
    {
        Invoke("blink", 1.2f);
        shipManager.repairAllShips(4);
    }
}
