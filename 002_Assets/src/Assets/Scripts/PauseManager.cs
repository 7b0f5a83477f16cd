/*
 * Drives game time from the paused flag: each LateUpdate sets Time.timeScale to 0 while paused and
 * 1 otherwise, and the component stays registered in ReferenceManager from Start until destroyed.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    public bool paused;
    
    // Start is called before the first frame update
    void Start()
    {
        ReferenceManager.instance.pauseManager = this;
    }

    void LateUpdate()
    {
        if (paused)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void OnDestroy()
    {
        ReferenceManager.instance.pauseManager = null;
    }
}
