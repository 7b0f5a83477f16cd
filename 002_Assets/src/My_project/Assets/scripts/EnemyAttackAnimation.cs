/*
 * Base hook for enemy attack visuals; fireAnimation does nothing until a subclass overrides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Sprites;
using TbsFramework.Units;

public class EnemyAttackAnimation : MonoBehaviour
{
    public virtual void fireAnimation(GameObject target, List<GameObject> muzzles)
    {
    }
}
