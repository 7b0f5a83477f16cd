/*
 * Plays the dice hover sound; a click plays nothing.
 */
using UnityEngine;

public class UIDiceSound : MonoBehaviour
{

    public void onClick() {

    }

    public void onHover()
    {
        SoundEffectManager.instance.diceHover();
    }

}
