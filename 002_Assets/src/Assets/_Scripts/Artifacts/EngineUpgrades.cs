/// <summary>
/// Adds 2 to the ship's movement range when picked up and marks itself consumed, so isActive is
/// false afterwards; removal takes the 2 back off.
/// </summary>
public class EngineUpgrades : ArtifactBase
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void OnPickUp(ShipData shipData, int shipIndex)
    {
        shipData.movementRange += 2;
        this.setConsumed(true);
    }

    public override void OnRemoval(ShipData shipData, int shipIndex)
    {
        shipData.movementRange -= 2;
    }
}
