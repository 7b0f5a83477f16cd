/*
 * Plays the spin attack through the assigned Animator by firing its Attack trigger, so the motion
 * comes from the clip.
 */
using System.Collections.Generic;
using TbsFramework.Grid;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;
using UnityEngine.Events;

public class EnemySpinAttack : EnemyAttackAnimation
{
    public GameObject slashAnimation;
    public Animator m_Animator;
    void Start()
    {

    }

    public override void fireAnimation(GameObject target, List<GameObject> muzzles)
    {
        var orient = gameObject.GetComponent<TbsFramework.Units.Unit>().unitOrientation;
        // Clearing first stops an earlier pending trigger from starting a second attack.
        m_Animator.ResetTrigger("Attack");
        m_Animator.SetTrigger("Attack");
    }

    void Update()
    {

    }
}
