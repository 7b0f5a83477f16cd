using TMPro;
using UnityEngine;

public class CornerTerminal : MonoBehaviour
{
    public GameManager gm;
    public TextMeshProUGUI credText;
    public TextMeshProUGUI ritualText;
    public TextMeshProUGUI corruptionText;

    private PlayerManager _playerManager;


    // Start is called before the first frame update
    void Start()
    {
        _playerManager = ReferenceManager.instance.playerManager;
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame instead of on change events. Corruption shows the shard count.
        credText.text = "Credit: "+_playerManager.getCredit();
        corruptionText.text = "Corruption: "+_playerManager.getShardsNum();
    }
}
