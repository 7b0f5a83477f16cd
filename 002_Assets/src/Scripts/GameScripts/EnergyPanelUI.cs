/*
 * Each time the game manager reports energy added, spawns the gain animation prefab at the panel
 * and pulses the panel's glow.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class EnergyPanelUI : MonoBehaviour
{
    public GameManager gm;

    public GameObject energyGainedAnimPrefab;

    // Start is called before the first frame update
    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        gm.OnEnergyAdded += onEnergyAdded;
    }

    public void onEnergyAdded(object o, System.EventArgs e)
    {
        Instantiate(energyGainedAnimPrefab, transform.position, Quaternion.identity);
        var sequence = DOTween.Sequence();
        // Glow rises from 1 to 3 over 0.5 s, then falls back to 1, so each pulse lasts 1 s and
        // ends at the resting value.
        sequence.Append(DOTween.To(x => GetComponent<Image>().material.SetFloat("_GlowGlobal", x), 1f, 3f, 0.5f));
        sequence.Append(DOTween.To(x => GetComponent<Image>().material.SetFloat("_GlowGlobal", x), 3f, 1f, 0.5f));
    }



    // Update is called once per frame
    void Update()
    {
        
    }
}
