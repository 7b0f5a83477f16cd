/*
 * Keeps the HUD's corruption bar, credit counter and dice counter in step with the player manager
 * by subscribing to its change events in Start. The bar maps the shard count onto a 0–100 range,
 * and the texts animate with DOTween counters.
 */
using TMPro;
using MoreMountains.Tools;
using UnityEngine;
using System;
using DG.Tweening;

public class CorruptionProgresBar : MonoBehaviour
{
    public MMProgressBar progressBar;

    public PlayerManager playerManager;
    public TextMeshProUGUI creditText;
    public TextMeshProUGUI diceText;

    // Start is called before the first frame update
    void Start()
    {
        playerManager = ReferenceManager.instance.playerManager;
        progressBar.SetBar(0, 0, 100);
        progressBar.SetBar(playerManager.getShardsNum(),0,100);
        playerManager.onCorruptionChange += onCorruptionChange;
        playerManager.onCreditChange += onCreditChange;
        if (playerManager != null && playerManager.diceManager != null)
        {
            playerManager.diceManager.OnDiceChange += OnDiceChange;
            diceText.text = playerManager.diceManager.getDiceCount().ToString(); 
        }
        // Counting from the current credit to itself just writes the starting value.
        creditText.DOCounter(playerManager.getCredit(), playerManager.getCredit(), 1);
    }

    public void onCorruptionChange(object sender, EventArgs e)
    {
        progressBar.UpdateBar(playerManager.getShardsNum(), 0, 100);
    }

    public void onCreditChange(object sender, CreditChangeArgs e)
    {
        creditText.DOCounter(e.previousCreditVal, playerManager.getCredit(), 2);
    }

    public void OnDiceChange(object sender, EventArgs e)
    {
        // The start value is parsed from the displayed text, so diceText must hold an integer, as
        // Start sets it.
        diceText.DOCounter(int.Parse(diceText.text), playerManager.diceManager.getDiceCount(), 2);
    }
    // Update is called once per frame
    void Update()
    {
    }
}
