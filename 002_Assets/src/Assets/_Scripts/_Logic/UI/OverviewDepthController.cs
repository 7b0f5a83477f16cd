/*
 * On enable with any active depths, shows the easy marker if "easy_mode" is among them, otherwise
 * the generic depth marker. With no depths active, neither object is touched.
 */
using UnityEngine;

public class OverviewDepthController : MonoBehaviour
{
    public GameObject depth;
    public GameObject easy;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable()
    {
        if(ReferenceManager.instance.playerManager.depthsCurrentlyOn.Count == 0)
        {
            return;
        }

        if (ReferenceManager.instance.playerManager.depthsCurrentlyOn.Contains("easy_mode"))
        {
            easy.SetActive(true);
        } else
        {
            depth.SetActive(true);
        }
    }
}
