/*
 * Keeps the in-game HUD in step with the player. Start copies the current credit, dice, deck, key,
 * shard, act and depth values from the shared ReferenceManager into text labels, and subscribes to
 * the player's credit, corruption, dice and key events. Later changes arrive through those
 * handlers. They float a green or red delta number near the label and animate the label's count
 * toward the new total. Start also publishes the HUD icon anchors to ReferenceManager so other
 * code can aim effects at them.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class HudController : MonoBehaviour
{
    public PlayerManager playerManager;
    public TextMeshPro creditText;
    public TextMeshPro diceText;
    public TextMeshPro deckText;
    public TextMeshPro shardText;
    public TextMeshPro actText;
    public TextMeshPro depthText;
    public Guirao.UltimateTextDamage.UltimateTextDamageManager ultimateTextDamageManager;

    public GameObject coinIconPos;
    public GameObject diceIconPos;
    public GameObject realityAnchorIconPos;

    public GameObject keyPrefab;
    public Transform keyPanel;

    // Start is called before the first frame update
    void Start()
    {
        playerManager = ReferenceManager.instance.playerManager;
        playerManager.onCorruptionChange += this.onCorruptionChange;
        playerManager.onCreditChange += this.onCreditChange;
        creditText.text = playerManager.getCredit().ToString();
        deckText.text = ReferenceManager.instance.cardManager.initialDeck.Count.ToString();
        if (playerManager != null && playerManager.diceManager != null)
        {
            playerManager.diceManager.OnDiceChange += OnDiceChange;
            diceText.text = playerManager.diceManager.getDiceCount().ToString();
            playerManager.OnKeyGained += OnKeyGained;
            // Spawns one key icon per key already held, so a HUD created mid-run matches the
            // count; later keys arrive one at a time through OnKeyGained.
            for (int i = 0; i < playerManager.getKeysHeld(); i++)
            {
                var newKey = Instantiate(keyPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                newKey.transform.SetParent(keyPanel);
                // Resets the scale after reparenting so the icon is not distorted by the panel's
                // scale.
                newKey.transform.localScale = new Vector3(1, 1, 1);
            }

            // The easy-mode label takes priority; otherwise the depth label is set only when at
            // least one depth is active, and with none it keeps its existing text.
            if (playerManager.depthsCurrentlyOn.Contains("easy_mode"))
            {
                depthText.text = LocalHelper.GetLocalizedTextInTable("easy_difficulty_mod", "difficultymod_name_local");
            }
            else
            {
                if (playerManager.depthsCurrentlyOn.Count > 0)
                {
                    depthText.text = LocalHelper.GetDepthLocalizedText(playerManager.depthsCurrentlyOn.Count);
                }
            }
   
        }

        actText.text = LocalHelper.GetActLocalizedText(playerManager.actNum);
        shardText.text = playerManager.getShardsNum().ToString();

        ReferenceManager.instance.creditIconPosition = coinIconPos;
        ReferenceManager.instance.keyIconPosition = keyPanel.gameObject;
        ReferenceManager.instance.diceIconPosition = diceIconPos;
        ReferenceManager.instance.realityAnchorGainPosition = realityAnchorIconPos;
    }

    private void OnKeyGained(object sender, System.EventArgs e)
    {
        var newKey = Instantiate(keyPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        newKey.transform.SetParent(keyPanel);
        newKey.transform.localScale = new Vector3(1, 1, 1);
    }

    public void onCorruptionChange(object sender, ShardChangeArgs e)
    {
        if (ultimateTextDamageManager == null)
        {
            return;
        }
    }

    public void onCreditChange(object sender, CreditChangeArgs e)
    {
        if (ultimateTextDamageManager == null)
        {
            return;
        }

        // A zero delta shows no number and plays no sound.
        if (e.delta == 0)
        {
            return;
        }else
        { 
            var pos = creditText.gameObject.transform.position;
            pos.y -= .12f;
            // A "+" prefix is added only when e.increased is set, and any minus sign comes from
            // the number itself; for example, increased with delta 15 shows "+15" in the hudGreen
            // style.
            var damageText = ultimateTextDamageManager.Add((e.increased?"+":"") + e.delta, pos ,e.increased?"hudGreen":"hudRed");
            
            
            if (e.delta > 0)
            {
                SoundEffectManager.instance.moneyTickUp();
            }
            else
            {
                SoundEffectManager.instance.moneyTickDown();
            }
            // Counts from the pre-change value carried by the event up to the player's current
            // credit over two seconds.
            creditText.DOCounter(e.previousCreditVal, playerManager.getCredit(), 2f);
            
        }
    }
    
    
    public void OnDiceChange(object sender, DiceChangeArgs e)
    {
        if (ultimateTextDamageManager == null)
        {
            return;
        }

        if (e.delta == 0)
        {
            return;
        }else
        {
            var pos = diceText.gameObject.transform.position;
            pos.y -= .12f;
            var damageText = ultimateTextDamageManager.Add((e.increased?"+":"") + e.delta, pos,e.increased?"hudGreen":"hudRed");
            // Counts from whatever number the dice label currently shows, so the label must hold
            // plain integer text when this runs.
            diceText.DOCounter(int.Parse(diceText.text), playerManager.diceManager.getDiceCount(), 2f);
            
        }
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
