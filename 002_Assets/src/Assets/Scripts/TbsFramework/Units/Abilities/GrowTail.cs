/*
 * Gives the unit one stack of growth when it starts, adding the growth status through the tick
 * manager if the unit has none, and switches that status to its second prefab when act4 is set.
 */
using GalvoLia.CLog.Core;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class GrowTail : MonoBehaviour
    {

        protected CLogger logger;
        protected Unit unit;
        public bool act4;
        protected void Start()
        {

            var tickManager = ReferenceManager.instance.tickManager;
            unit = GetComponent<Unit>();
            var growTick = unit.gameObject.GetComponentInChildren<GrowthTick>();
            if (growTick == null)
            {
                growTick = (GrowthTick) tickManager.addStatus(unit, "growthtick");
            }

            if (act4)
            {
                growTick.useSecondPrefab = true;
            }

            growTick.addStack(1);


        }

    }
}
