/*
 * Redraws a unit's heat bar as a row of pooled UI elements. Each updateBar call first hands every
 * current child back to HeatProgressBarPool, then draws new elements in display order and parents
 * them here, so sibling order sets the layout: supercooled slots for negative heat, then heat
 * points, then animated slots for projected heat, then plain slots up to maxHeat. One element's
 * marker child is turned on where heat should stand once the unit's cooldown rate is subtracted.
 * The pool comes from ReferenceManager in Awake and Start, or from a scene search if still null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class HeatProgressBar : MonoBehaviour
{
    public BaseUnit unit;
    public HeatProgressBarPool pointPool;

    // Start is called before the first frame update
    void Start()
    {
        pointPool = ReferenceManager.instance.heatProgressBarPool;
    }

    void Awake()
    {
        pointPool = ReferenceManager.instance.heatProgressBarPool;
    }

    public void updateBar(int currentHeat, int maxHeat, int projectedExtraHeat = 0)
    {
        try
        {
            if (pointPool == null)
            {
                pointPool = FindObjectOfType<HeatProgressBarPool>();
            }
            //return all elements of the bar to the points list
            List<GameObject> points = new List<GameObject>();
            // Children are copied to a list first because registerObject reparents each one, which
            // would change the transform being iterated.
            foreach (Transform child in transform)
            {
                points.Add(child.gameObject);
            }
            foreach (GameObject go in points)
            {
                pointPool.registerObject(go);
            }

            // Check for cooling
            if (currentHeat + projectedExtraHeat < 0 || currentHeat < 0)
            {
                // Heat is, or will be, below zero. With no incoming heat, |currentHeat +
                // projectedExtraHeat| supercooled slots are drawn; e.g. currentHeat -1 and
                // projectedExtraHeat -2 give three, and the two past |currentHeat| (i = 1, 2)
                // animate as newly projected cooling. When currentHeat is 0 or more, all of them
                // animate.
                if (projectedExtraHeat <= 0)
                {
                    //Fill beginning with cooling
                    for (int i = 0; i < Mathf.Abs(currentHeat + projectedExtraHeat); i++)
                    {
                        GameObject go = pointPool.getSlotsSuperCooled();
                        go.transform.SetParent(transform);
                        go.transform.localScale = new Vector3(1, 1, 1);
                        if (currentHeat >= 0)
                        {
                            go.GetComponent<Animator>().enabled = true;
                        }

                        if (i >= Mathf.Abs(currentHeat) && currentHeat < 0)
                        {
                            go.GetComponent<Animator>().enabled = true;
                        }
                    }

                    // Add slots for remaining health
                    for (int i = 0; i < maxHeat; i++)
                    {
                        GameObject go = pointPool.getSlot();
                        go.transform.SetParent(transform);
                        go.transform.localScale = new Vector3(1, 1, 1);
                        // After the supercooled slots, the first plain slot carries the marker.
                        if (i == 0)
                        {
                            go.transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    //Fill beginning with cooling
                    for (int i = 0; i < Mathf.Abs(currentHeat) - projectedExtraHeat; i++)
                    {
                        // Reached only with negative currentHeat and positive projectedExtraHeat;
                        // |currentHeat| - projectedExtraHeat is the cooling left after the new
                        // heat, e.g. -3 and 1 give two slots, and a count of zero or less draws
                        // none.
                        GameObject go = pointPool.getSlotsSuperCooled();
                        go.transform.SetParent(transform);
                        go.transform.localScale = new Vector3(1, 1, 1);

                        // Only animate the ones after start index
                        if (i >= currentHeat)
                        {
                            go.GetComponent<Animator>().enabled = true;
                        }
                    }

                    // Add red for future heat
                    int startMarkerPosition = currentHeat + projectedExtraHeat - unit.getCooldownRate();
                    // Drawn only when incoming heat outweighs the cooling, e.g. currentHeat -1 and
                    // projectedExtraHeat 3 give two animated slots, with the marker at index
                    // startMarkerPosition - 1.
                    for (int i = 0; i < projectedExtraHeat + currentHeat; i++)
                    {
                        GameObject go = pointPool.getSlot();
                        go.transform.SetParent(transform);
                        go.transform.localScale = new Vector3(1, 1, 1);

                        if (i > maxHeat)
                        {
                            go.GetComponent<Outline>().effectColor = (new Color(165.0f / 255, 48.0f / 255, 48.0f / 255));
                        }

                        go.GetComponent<Animator>().enabled = true;

                        if (i == startMarkerPosition - 1)
                        {
                            go.transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }

                    // Add regular points for remaining health
                    for (int i = 0; i < maxHeat - Mathf.Max(projectedExtraHeat + currentHeat, 0); i++)
                    {
                        // Fills the rest of the row up to maxHeat.
                        GameObject go = pointPool.getSlot();
                        go.transform.SetParent(transform);
                        go.transform.localScale = new Vector3(1, 1, 1);
                    }

                }
            }
            else
            {
                int markerPosition = 0;
                // markerPosition counts elements across the heat-point and projected loops, so the
                // marker lands on the element at this clamped index; e.g. currentHeat 4,
                // projectedExtraHeat 2 and cooldown rate 3 put it on the fourth heat point (index
                // 3).
                int startMarkerPosition = currentHeat + projectedExtraHeat - unit.getCooldownRate();
                startMarkerPosition = Mathf.Max(startMarkerPosition, 0);

                // Create Heat Points for current health
                for (int i = 0; i < currentHeat; i++)
                {
                    GameObject go;
                    // With negative projected heat, the trailing points that will cool off are
                    // drawn as animated cooling points; e.g. currentHeat 5 and projectedExtraHeat
                    // -2 make indices 3 and 4 cooling.
                    if (projectedExtraHeat < 0 && i >= (currentHeat + projectedExtraHeat))
                    {
                        go = pointPool.getHeatPointCooling();
                        go.GetComponent<Animator>().enabled = true;
                    }
                    else
                    {
                        go = pointPool.getHeatPoint();
                    }
                    go.transform.SetParent(transform);
                    go.transform.localScale = new Vector3(1, 1, 1);

                    // Points with an index above maxHeat get a dark red outline.
                    if (i > maxHeat)
                    {
                        go.GetComponent<Outline>().effectColor = (new Color(165.0f / 255, 48.0f / 255, 48.0f / 255));
                    }
                    if (markerPosition == startMarkerPosition)
                    {
                        go.transform.GetChild(0).gameObject.SetActive(true);
                    }
                    markerPosition++;
                }

                // Add red Points for new incoming Heat
                for (int i = 0; i < projectedExtraHeat; i++)
                {
                    GameObject go = pointPool.getSlot();
                    go.transform.SetParent(transform);
                    go.transform.localScale = new Vector3(1, 1, 1);

                    if (i > maxHeat)
                    {
                        go.GetComponent<Outline>().effectColor = (new Color(165.0f / 255, 48.0f / 255, 48.0f / 255));
                    }

                    go.GetComponent<Animator>().enabled = true;

                    if (markerPosition == startMarkerPosition)
                    {
                        go.transform.GetChild(0).gameObject.SetActive(true);
                    }
                    markerPosition++;
                }

                // Add regular points for remaining health
                for (int i = 0; i < maxHeat - (currentHeat + Mathf.Max(projectedExtraHeat, 0)); i++)
                {
                    // Negative projected heat counts as zero here, so maxHeat 8 and currentHeat 5
                    // leave three plain slots.
                    GameObject go = pointPool.getSlot();
                    go.transform.SetParent(transform);
                    go.transform.localScale = new Vector3(1, 1, 1);
                }
            }
        }
        catch (System.Exception ex)
        {

        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
