/*
 * Pools the UI elements drawn by heat bars, keeping one free list of inactive instances per
 * HeatPointInfo.PointType under this object. Each getter tops up an empty list with five new
 * instances of its prefab, then removes and activates the first entry; registerObject files a
 * returned element back by its type and hides it. The pool registers itself with ReferenceManager
 * in Awake, which HeatProgressBar reads to find it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeatProgressBarPool : MonoBehaviour
{
    public GameObject heatPointPrefab;
    public GameObject heatPointCoolingPrefab;
    public GameObject slotPrefab;
    public GameObject slotSuperCooledPrefab;

    public List<GameObject> heatPoints;
    public List<GameObject> heatPointsCooling;
    public List<GameObject> slots;
    public List<GameObject> slotsSuperCooled;

    private void Awake()
    {
        ReferenceManager.instance.heatProgressBarPool = this;
    }

    public GameObject getHeatPoint()
    {
        if (heatPoints.Count == 0)
        {
            // New instances are parented here and deactivated so they sit outside any bar until
            // handed out; the other three getters follow the same pattern with their own list and
            // prefab.
            for (int i = 0; i < 5; i++)
            {
                GameObject go = Instantiate(heatPointPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                go.transform.SetParent(transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(false);
                heatPoints.Add(go);
            }
        }
        // Removing the entry means the caller holds the element until it passes it back to
        // registerObject.
        GameObject ret = heatPoints[0];
        heatPoints.RemoveAt(0);
        ret.SetActive(true);
        return ret;
    }

    public GameObject getHeatPointCooling()
    {
        if (heatPointsCooling.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject go = Instantiate(heatPointCoolingPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                go.transform.SetParent(transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(false);
                heatPointsCooling.Add(go);
            }
        }
        GameObject ret = heatPointsCooling[0];
        heatPointsCooling.RemoveAt(0);
        ret.SetActive(true);
        return ret;
    }

    public GameObject getSlot()
    {
        if (slots.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject go = Instantiate(slotPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                go.transform.SetParent(transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(false);
                slots.Add(go);
            }
        }
        GameObject ret = slots[0];
        slots.RemoveAt(0);
        ret.SetActive(true);
        return ret;
    }

    public GameObject getSlotsSuperCooled()
    {
        if (slotsSuperCooled.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject go = Instantiate(slotSuperCooledPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                go.transform.SetParent(transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(false);
                slotsSuperCooled.Add(go);
            }
        }
        GameObject ret = slotsSuperCooled[0];
        slotsSuperCooled.RemoveAt(0);
        ret.SetActive(true);
        return ret;
    }

    public void registerObject(GameObject go)
    {
        // Reparenting takes the element out of its bar's row. The type comes from HeatPointInfo,
        // so every pooled prefab needs that component, plus an Animator and at least one child.
        go.transform.SetParent(transform);
        var type = go.GetComponent<HeatPointInfo>().type;
        switch (type)
        {
            case HeatPointInfo.PointType.heatPoint:
                heatPoints.Add(go);
                break;
            case HeatPointInfo.PointType.heatPointCooling:
                heatPointsCooling.Add(go);
                break;
            case HeatPointInfo.PointType.slot:
                slots.Add(go);
                break;
            case HeatPointInfo.PointType.slotSuperCooled:
                slotsSuperCooled.Add(go);
                break;
            // A type outside the four cases is still hidden below but joins no list.
            default:
                break;
        }
        go.GetComponent<Animator>().enabled = false;
        go.transform.GetChild(0).gameObject.SetActive(false);
        go.transform.position = new Vector3(0, 0, 0);
        // Deactivating an active element also runs HeatPointInfo.OnDisable, which restores its
        // sprite and outline color after changes such as the red outline.
        go.SetActive(false);
    }
}
