/*
 * Repeatedly checks line of sight between two assigned hexes as a visual debug aid. Each cycle
 * tints both magenta, waits 1.5 seconds, then draws a green line if `start.inLineOfSight(end)` is
 * true, otherwise red. The coroutine loops for as long as the object stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;

public class CheckLineOfSight : MonoBehaviour
{
    public Hexagon start;
    public Hexagon end;

    private void Start()
    {
        StartCoroutine("run");
    }

    private IEnumerator run()
    {
        while(true)
        {
            start.SetColor(Color.magenta);
            end.SetColor(Color.magenta);
            yield return new WaitForSeconds(1.5f);
            Color c;
            if(start.inLineOfSight(end))
            {
                c = Color.green;
            } else
            {
                c = Color.red;
            }
            // The line lasts one second and the next wait is 1.5 seconds, so there is a
            // half-second gap with no line before each new check.
            Debug.DrawLine(start.transform.position, end.transform.position, c, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
