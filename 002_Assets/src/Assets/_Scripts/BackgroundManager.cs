/*
 * Picks and spawns a random combat backdrop when save data loads, and registers itself with
 * ReferenceManager while enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Unity.Mathematics;

public class BackgroundManager : MonoBehaviour, IDataPersistence
{
    public GameObject act4Boss;
    public GameObject anchor;
    public List<GameObject> normalCombat = new List<GameObject>();
    public List<Sprite> riftCombat = new List<Sprite>();
    public GameObject backgroundInst;

    void Start()
    {
    }

    void Update()
    {
        
    }

    public void LoadData(GameData data)
    {
        // The act 4 boss point gets no backdrop here; every other case gets a random normalCombat
        // prefab placed 32 units forward under the anchor, and backgroundInst is set only in this
        // branch.
        if(data.act != 4 || data.sectorData.mapPointType != WarmholeManager.MapPointType.Boss)
        {
            var go = Instantiate(normalCombat[Random.Range(0, normalCombat.Count)], new Vector3(0, 0, 32f), quaternion.identity);
            go.transform.SetParent(anchor.transform);
            go.transform.localPosition = new Vector3(0, 0, 32f);
            backgroundInst = go;
        }
    }

    private void OnEnable()
    {
        // Other scripts reach this instance through ReferenceManager; disabling or destroying
        // clears the slot.
        ReferenceManager.instance.backgroundManager = this;
    }

    private void OnDisable()
    {
        ReferenceManager.instance.backgroundManager = null;
    }

    private void OnDestroy()
    {
        ReferenceManager.instance.backgroundManager = null;
    }

    public void SaveData(GameData data)
    {
    }

    public int LoadPriority()
    {
        return 0;
    }
}
