/*
 * Shows the player's shard count as one child icon per shard. It rebuilds the icons at Start and
 * whenever the player manager's corruption change event fires.
 */
using System;
using UnityEngine;

public class SanityShardProgressBar : MonoBehaviour
{
    public GameObject shardPrefab;
    public PlayerManager playerManager;

    private int currentShards = 0;
    // Start is called before the first frame update
    void Start()
    {
        playerManager = ReferenceManager.instance.playerManager;
        updateBar();
        playerManager.onCorruptionChange += onCorruptionChange;
    }

    public void onCorruptionChange(object sender, EventArgs e)
    {
        updateBar();
    }

    public void updateBar()
    {
        var newShards = playerManager.getShardsNum();

        if (newShards == currentShards) return;
        if (currentShards < newShards)
        {
            var toAdd = newShards - currentShards;
            for (int i = 0; i < toAdd; i++)
            {
                var shard = Instantiate(shardPrefab, new Vector3(0,0,0), Quaternion.identity);
                shard.transform.SetParent(transform);
                // SetParent keeps world scale by default, so the scale is reset to 1 for the icon
                // to take this object's scale.
                shard.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        if (currentShards > newShards)
        {
            var toRemove = currentShards - newShards;
            for (int i = 0; i < toRemove; i++)
            {
                // Destroy is deferred until the end of the frame, so childCount does not shrink
                // inside the loop, and the index steps back by i. Going from 5 to 3 shards removes
                // the children at indices 4 and 3.
                Destroy(transform.GetChild(transform.childCount-1-i).gameObject);
            }
            
        }

        currentShards = newShards;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
