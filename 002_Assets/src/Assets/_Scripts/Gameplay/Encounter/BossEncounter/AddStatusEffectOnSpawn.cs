/*
 * Adds each listed status effect to this object's Unit through the tick manager, shortly after
 * spawning.
 */
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Units;
using UnityEngine;

public class AddStatusEffectOnSpawn : MonoBehaviour
{
    public List<string> statusEffectName;
    
    public Unit unit;

    void Start()
    {
        unit = gameObject.GetComponent<Unit>();
        StartCoroutine(delayed());
    }

    IEnumerator delayed()
    {
        // Yielding a number resumes the coroutine on the next frame, so apply runs one frame after
        // Start.
        yield return 2;
        apply();
    }

    public void apply()
    {
        foreach (var ef in statusEffectName)
        {
            ReferenceManager.instance.tickManager.addStatus(unit, ef);
        }
    }
}
