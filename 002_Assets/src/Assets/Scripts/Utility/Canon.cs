using System;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// A canon ball or plasma shot: flies straight to its target's position and, once there, tells its
/// ProjectileHitTarget listeners (the card or ability that fired it) before it destroys itself.
/// </summary>
public class Canon : MonoBehaviour
{
    public float speed = 12f;
    public float detonationDistance = 0.14f;

    public Vector3 target;
    public Unit targetUnit;
    public Cell targetCell;
    // the unit that fired
    public Unit unit;
    // whether a ricochet (RicochetTick) may send the shot on to another target
    public bool canRicochet;

    public bool bulletTraveling = true;
    public GameObject explosionPrefab;

    public EventHandler ProjectileHitTarget;

    public virtual void Update()
    {
        if (!bulletTraveling)
        {
            return;
        }
        Vector3 position = transform.position;
        Vector3 goal = new Vector3(target.x, target.y, position.z);
        float step = speed * Time.deltaTime;
        if (Vector2.Distance(position, goal) > Mathf.Max(detonationDistance, step))
        {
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
        ProjectileHitTarget?.Invoke(this, EventArgs.Empty);
        Destroy(gameObject);
    }
}
