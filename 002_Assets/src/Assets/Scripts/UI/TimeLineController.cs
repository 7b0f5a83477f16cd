/*
 * Builds and maintains a row of timeline slot objects under this transform that shows the act's
 * progress: visited sectors, one empty slot per shard the player holds, an optional pre-boss shop,
 * an optional toll slot, and the boss at the end. Start assembles the row from actTimeLine and the
 * player's shard count, and highlights one slot as current depending on the active scene. Two
 * event subscriptions then keep the row in sync: shard changes add or remove empty slots, and a
 * chosen wormhole sector marks the current slot as visited and appends its type to actTimeLine.
 * LoadData and SaveData carry actTimeLine between sessions, and resetTimeline tears the row down
 * and reruns Start.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class TimeLineController : MonoBehaviour, IDataPersistence
{
    public GameObject timeSlotPrefab;
    public PlayerManager pm;
    /// <summary>
    /// Map point types of the sectors already visited this act, stored as ints. Each entry becomes
    /// one visited slot, in list order, at the start of the row.
    /// </summary>
    public List<int> actTimeLine;

    public TimelineSlotController currentSlot;

    /// <summary>
    /// Unvisited slots after the visited ones: the shard slots first, then the pre-boss shop and
    /// toll slots when they are created. The boss slot is never added. Shard losses destroy entries
    /// from the front of this list.
    /// </summary>
    public List<GameObject> emptySlots;

    public WarmholeManager warmholeManager;

    public GameObject bossNode;

    /// <summary>
    /// When false, SaveData leaves the saved timeline untouched.
    /// </summary>
    public bool save = true;

    /// <summary>
    /// Loaded from save data. When true, no pre-boss shop slot is built, the boss becomes current
    /// once no shards remain, and chosen sectors are not appended to actTimeLine.
    /// </summary>
    private bool preBossShop = false;

    private void Start()
    {
        pm = ReferenceManager.instance.playerManager;
        GameObject tsObj = null;

        emptySlots = new List<GameObject>();

        warmholeManager = ReferenceManager.instance.wormholeManager;
        // The sector-choice handler is wired only when a wormhole manager exists. The shard
        // handler is skipped on the wormhole choice scene, so there the row does not react to
        // shard changes.
        if (warmholeManager != null )
        {
            warmholeManager.WormholeChoiceSelected += this.onSectorSelected;
        }

        if (NavigationManager.instance.currentScene != NavigationManager.SceneEnums.WormholeChoices)
        {
            pm.onCorruptionChange += this.onShardChanged;
        }

        // Each visited slot is a fresh prefab instance appended as the last child, so sibling
        // order follows actTimeLine order. Resetting local scale to 1 undoes the scale SetParent
        // adjusts to keep the world scale.
        foreach (int i in actTimeLine)
        {
            tsObj = Instantiate(timeSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            tsObj.transform.SetParent(gameObject.transform);
            tsObj.transform.localScale = new Vector3(1, 1, 1);
            tsObj.GetComponent<TimelineSlotController>().setVisited((WarmholeManager.MapPointType) i);
        }
        // Outside the wormhole choice scene, the last visited slot is the current one. With an
        // empty actTimeLine, tsObj is still null and nothing is highlighted here.
        if (NavigationManager.instance.currentScene != NavigationManager.SceneEnums.WormholeChoices)
        {
            if (tsObj != null)
            {
                tsObj.GetComponent<TimelineSlotController>().setCurrentSLot();
                currentSlot = tsObj.GetComponent<TimelineSlotController>();
            }
        }
        // Creates one empty slot per shard; for example, 3 shards add 3 slots. On the wormhole
        // choice scene the first of these is highlighted, because it is the slot the next sector
        // choice fills.
        for (int i = 0; i < pm.getShardsNum(); i++)
        {
            tsObj = Instantiate(timeSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            tsObj.transform.SetParent(gameObject.transform);
            tsObj.transform.localScale = new Vector3(1, 1, 1);
            if (i == 0 && NavigationManager.instance.currentScene == NavigationManager.SceneEnums.WormholeChoices)
            {
                tsObj.GetComponent<TimelineSlotController>().setCurrentSLot();
                currentSlot = tsObj.GetComponent<TimelineSlotController>();
            }
            emptySlots.Add(tsObj);
        }
        // The pre-boss shop slot becomes current when the player has 0 shards.
        if (!preBossShop)
        {
            tsObj = Instantiate(timeSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            tsObj.transform.SetParent(gameObject.transform);
            tsObj.transform.localScale = new Vector3(1, 1, 1);
            tsObj.GetComponent<TimelineSlotController>().setShopPreBoss();
            if (pm.getShardsNum() == 0)
            {
                tsObj.GetComponent<TimelineSlotController>().setCurrentSLot();
                currentSlot = tsObj.GetComponent<TimelineSlotController>();
            }
            emptySlots.Add(tsObj);
        }
        // Adds a toll slot only for the Bound character, and only while actTimeLine lacks the
        // value 10. The end of this method appends that value when the toll screen is shown, so
        // later builds from the same list leave the toll out.
        if (!actTimeLine.Contains(10) && ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Bound) //add full toll node
        {
            tsObj = Instantiate(timeSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            tsObj.transform.SetParent(gameObject.transform);
            tsObj.transform.localScale = new Vector3(1, 1, 1);
            tsObj.GetComponent<TimelineSlotController>().setToll(); 
            if (NavigationManager.instance.currentScene == NavigationManager.SceneEnums.TollScreen)
            {
                tsObj.GetComponent<TimelineSlotController>().setCurrentSLot();
                currentSlot = tsObj.GetComponent<TimelineSlotController>();
            }
            emptySlots.Add(tsObj);
        }
        // The boss slot is always created last and kept in bossNode, so onShardChanged can insert
        // new slots ahead of it.
        tsObj = Instantiate(timeSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        tsObj.transform.SetParent(gameObject.transform);
        tsObj.transform.localScale = new Vector3(1, 1, 1);
        tsObj.GetComponent<TimelineSlotController>().setBoss();
        bossNode = tsObj;

        // When the shop has already been passed and no shards remain, the boss slot is current.
        if (pm.getShardsNum() == 0 && preBossShop)
        {
            tsObj.GetComponent<TimelineSlotController>().setCurrentSLot();
            currentSlot = tsObj.GetComponent<TimelineSlotController>();

        }

        // Recording the toll after the row is built keeps the toll slot in this build, while the
        // check above skips it on later builds from this list.
        if(NavigationManager.instance.currentScene == NavigationManager.SceneEnums.TollScreen)
        {
            actTimeLine.Add(10);
        }
    }

    public void OnEnable()
    {
        // Registers as the shared controller only if none is set, so a second instance does not
        // replace the first.
        if(ReferenceManager.instance.timeLineController == null)
        {
            ReferenceManager.instance.timeLineController = this;
        }
    }

    public void OnDisable()
    {
        // Clears the shared reference only when it points at this instance.
        if (ReferenceManager.instance.timeLineController == this)
        {
            ReferenceManager.instance.timeLineController = null;
        }
    }

    /// <summary>
    /// Rebuilds an empty timeline. It clears both lists, destroys every slot child, and
    /// unsubscribes both handlers before calling Start, which would otherwise subscribe them a
    /// second time. Because actTimeLine is now empty, the rebuilt row has no visited slots.
    /// </summary>
    public void resetTimeline()
    {
        actTimeLine = new List<int>();
        emptySlots = new List<GameObject>();

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        if (warmholeManager != null) warmholeManager.WormholeChoiceSelected -= this.onSectorSelected;
        if (pm != null) pm.onCorruptionChange -= this.onShardChanged;
        Start();
    }

    public void onShardChanged(object sender, ShardChangeArgs e)
    {

        GameObject tsObj = null;
        if (!e.increased)
        {

            // A drop destroys the oldest empty slots. For example, going from 3 shards to 1
            // removes the first two entries of emptySlots.
            for (int i = 0; i < e.previousShardVal - e.currentShardVal; i++)
            {

                Destroy(emptySlots[0]);
                emptySlots.RemoveAt(0);
            }

            return;
        }




        // A gain adds one slot per extra shard. Each new slot starts as the last child, after the
        // boss, and is then moved to the boss's index minus one, just before the slot that
        // directly precedes the boss. For example, with [visited, empty, shop, boss, new], the
        // boss is at 3 and the new slot moves to 2, between the empty slot and the shop.
        for (int i = 0; i < e.currentShardVal - e.previousShardVal; i++)
        {
            tsObj = Instantiate(timeSlotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            tsObj.transform.SetParent(gameObject.transform);
            tsObj.transform.localScale = new Vector3(1, 1, 1);
            tsObj.transform.SetSiblingIndex(bossNode.transform.GetSiblingIndex() - 1);
            emptySlots.Add(tsObj);

        }
    }

    public void onSectorSelected(object sender, WormholeChoicesEventArgs e)
    {
        

        // Fills the current slot with the chosen sector's type. The type is added to actTimeLine
        // only while the pre-boss shop has not been passed.
        currentSlot.setVisited(e.Sectors[e.SelectedIndex].mapPointType);
        if (preBossShop)
        {
            return;
        }
        else
        {
            actTimeLine.Add((int)e.Sectors[e.SelectedIndex].mapPointType);
        }

    }



    private void Update()
    {

    }

    public void LoadData(GameData data)
    {
        // Overwrites state only when the save holds a timeline. The list is copied, so later edits
        // here do not change the save data object, and preBossShop is taken from the same save.
        if (data.actTimeLine != null)
        {
            actTimeLine = new List<int>(data.actTimeLine);
            preBossShop = data.preBossShop;
        }
    }
    public void SaveData(GameData data)
    {


        if (!save)
        {
            return;
        }
        // Stores the live list itself, not a copy.
        data.actTimeLine = actTimeLine;

    }

    public int LoadPriority()
    {
        return 0;
    }
}
