/*
 * When this component is enabled, every listed GameObject's active state is set to flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectOnEnable : MonoBehaviour
{
    public List<GameObject> objects;
    public bool flag;
    public void OnEnable()
    {
        foreach (GameObject obj in objects) {
            obj.SetActive(flag);
        }
    }
}
