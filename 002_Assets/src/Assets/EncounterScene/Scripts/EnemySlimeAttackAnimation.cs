/*
 * Plays the slime's attack by tweening its own transform to the target's position over one second
 * with DOTween, keeping the target in targetObj.
 */
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;
using UnityEngine.Events;

public class EnemySlimeAttackAnimation : EnemyAttackAnimation
{
    private GameObject targetObj;
    void Start()
    {

    }

    public override void fireAnimation(GameObject target, List<GameObject> muzzles)
    {
        targetObj = target;
        var  orient = gameObject.GetComponent<TbsFramework.Units.Unit>().unitOrientation;

        transform.DOMove(target.transform.position, 1f);
    }

    void Update()
    {

    }
}
