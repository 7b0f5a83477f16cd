/*
 * Spawns a drone that follows the `targetPos` object through `MMFollowTarget`. It keeps moving
 * that target to random points within 0.2 units of its parent, so the drone drifts about the base.
 * When the base is destroyed, it plays the drone's fizzle-out or destroy animation, chosen by
 * `fizzleOutMode`.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

public class DroneBaseController : MonoBehaviour
{

    public GameObject targetPos;
    public GameObject dronePrefab;

    public GameObject droneInst;

    public bool fizzleOutMode;

    // Start is called before the first frame update
    void Start()
    {
        droneInst = Instantiate(dronePrefab, gameObject.transform.position, quaternion.identity);
        droneInst.GetComponent<MoreMountains.Tools.MMFollowTarget>().Target = targetPos.transform;

        StartCoroutine(animatePos());
    }

    void OnDestroy() 
    {
        if(droneInst == null)
        {
            return;
        }
        if(fizzleOutMode)
        {
            droneInst.GetComponent<DroneDeathAnim>().fizzileOutAnim();
        }
        else
        {
            droneInst.GetComponent<DroneDeathAnim>().destroyAnim();
            
        }

    }

    IEnumerator animatePos()
    {
        targetPos.transform.localPosition = UnityEngine.Random.insideUnitCircle*0.2f;
        // Unity's null check on a destroyed component ends this loop with the base; it waits 0.4
        // to 2 seconds between moves.
        while(this!=null)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 2f));
            targetPos.transform.localPosition = UnityEngine.Random.insideUnitCircle*0.2f;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
