using TbsFramework.Cells;
using UnityEngine;

public class HideHealthStats : MonoBehaviour
{
    public GameObject panel; // Assign the panel in the Inspector

    void Start()
    {
        // The panel starts hidden when the scene starts; this script never shows it again.
        panel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

}
