/*
 * When this component is disabled, every listed GameObject is set active or inactive according to
 * flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectOnDisable : MonoBehaviour
{
    public List<GameObject> objects;
    public bool flag;
    public void OnDisable()
    {
        foreach (GameObject obj in objects)
        {
            obj.SetActive(flag);
        }
    }
}
