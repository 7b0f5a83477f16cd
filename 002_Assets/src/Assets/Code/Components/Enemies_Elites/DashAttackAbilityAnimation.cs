/*
 * Enemy attack animation for the dash ability; its fire step leaves the target and muzzles
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Cells;


public class DashAttackAbilityAnimation : EnemyAttackAnimation
{
    public override void fireAnimation(GameObject target, List<GameObject> muzzles)
    {

    }

}
