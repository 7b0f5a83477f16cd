/*
 * Shows a unit's current and maximum heat on a progress bar and two text labels. It reads the
 * values only when the object is enabled, so later heat changes appear only after re-enabling.
 */
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

public class HeatProgressBarLarge : MonoBehaviour
{
    public GameObject heatPointPrefab;
    public BaseUnit unit;
    public TextMeshProUGUI heatMaxText;
    public TextMeshProUGUI currentHeatText;
    public MMProgressBar heatProgressBar;


    void Start()
    {
    }

    public void OnEnable()
    {
        // The bar spans 0 to maxHeat.
        heatProgressBar.SetBar(unit.currentHeat, 0, unit.maxHeat);
        heatMaxText.text = unit.maxHeat.ToString();
        currentHeatText.text = unit.currentHeat.ToString();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
