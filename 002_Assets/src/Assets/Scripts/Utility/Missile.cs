using System;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// A homing missile: follows its target's transform, turning towards it, and on impact tells its
/// ProjectileHitTarget listeners (the card, ability or artifact that fired it) before it destroys itself.
/// </summary>
public class Missile : MonoBehaviour
{
    public float speed = 8f;
    public float rotateSpeed = 9f;
    public float detonationDistance = 0.14f;

    public Transform target;
    public Unit targetUnit;
    // the unit that fired
    public Unit actorUnit;
    // damage, already computed by whoever fired, that the missile deals to targetUnit on impact (0: its listeners deal it)
    public int directFlatDamage;
    // the kind of that damage (a charge missile's is CHARGE, which its ChargeTick does not answer)
    public AttackType attackType = AttackType.MISSILE;

    public bool bulletTraveling = true;
    public GameObject explosionPrefab;

    public EventHandler ProjectileHitTarget;

    private Vector3 lastTargetPosition;

    public virtual void Update()
    {
        if (!bulletTraveling)
        {
            return;
        }
        if (target != null)
        {
            lastTargetPosition = target.position;
        }
        Vector3 position = transform.position;
        Vector3 goal = new Vector3(lastTargetPosition.x, lastTargetPosition.y, position.z);
        float step = speed * Time.deltaTime;
        if (Vector2.Distance(position, goal) > Mathf.Max(detonationDistance, step))
        {
            Vector3 difference = goal - position;
            float angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, angle), Time.deltaTime * rotateSpeed);
            transform.position = Vector3.MoveTowards(position, goal, step);
            return;
        }
        transform.position = goal;
        hitTarget();
    }

    protected virtual void hitTarget()
    {
        bulletTraveling = false;
        if (explosionPrefab != null)
        {
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        }
        if (directFlatDamage > 0 && targetUnit != null)
        {
            targetUnit.DefendHandler(actorUnit, directFlatDamage, attackType, false);
        }
        ProjectileHitTarget?.Invoke(this, EventArgs.Empty);
        Destroy(gameObject);
    }
}
