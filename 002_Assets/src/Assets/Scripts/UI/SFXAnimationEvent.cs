/*
 * Lets animation events play a sound event by name through the shared sound manager.
 */
using UnityEngine;

public class SFXAnimationEvent : MonoBehaviour
{
    public void sfxPlay(string eventName) {

        SoundEffectManager.instance.playRawEvent(eventName);
    }

}
