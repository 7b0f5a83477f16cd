/// <summary>
/// Re-enables the game's end-turn button whenever this object becomes active.
/// </summary>
public class EnableEndTurnOnEnable : UnityEngine.MonoBehaviour
{
    public void OnEnable()
    {
        ReferenceManager.instance.gameManager.endButton.enableButton();
    }
}
