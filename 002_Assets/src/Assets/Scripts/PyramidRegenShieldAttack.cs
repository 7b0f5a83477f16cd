/*
 * Plays the attack animation by using iTween to spin the unit's orientation object to -1080
 * degrees on z over one second.
 */
using System.Collections.Generic;
using UnityEngine;



public class PyramidRegenShieldAttack : EnemyAttackAnimation
{

    void Start()
    {
        
    }



    public override void fireAnimation(GameObject target, List<GameObject> muzzles)
    {
        iTween.RotateTo(gameObject.GetComponent<TbsFramework.Units.Unit>().unitOrientation, iTween.Hash("z",-1080,"time",1.0f));
    }

    void Update()
    {
        
    }
}
