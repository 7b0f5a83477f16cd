/*
 * Enables or disables the post-processing volume once at startup from the saved CRT setting, and
 * registers itself in the shared reference registry while enabled.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class CRTEffectController : MonoBehaviour{
    public Volume volume;
    
    void Start(){
        if (!SettingsManager.instance.isCrtEnabled()){
            volume.enabled = false;
            return;
        }
        else{
            volume.enabled = true;
        }
    }


    public void OnEnable(){
        ReferenceManager.instance.crtEffectController = this;
    }

    /// <summary>
    /// Clearing the registry entry on disable means other code sees null instead of an inactive
    /// controller.
    /// </summary>
    public void OnDisable(){
        ReferenceManager.instance.crtEffectController = null;
    }

    void Update(){
        
    }
}
