using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using UnityEngine;

/// <summary>
/// An area missile: flies to the target cell and explodes there, with a secondary explosion on each of the
/// cells it hits, then tells its ProjectileHitTarget listeners (the card that fired it).
/// </summary>
public class Nuke : MonoBehaviour
{
    public float speed = 8f;
    public float detonationDistance = 0.14f;

    public Transform target;
    public List<Cell> targetedCells = new List<Cell>();
    public bool showSecondaryExplosion = true;

    public bool bulletTraveling = true;
    public GameObject explosionPrefab;
    public GameObject secondaryExplosionPrefab;

    public EventHandler ProjectileHitTarget;

    public virtual void Update()
    {
        if (!bulletTraveling)
        {
            return;
        }
        if (target == null)
        {
            // nothing to fly to (an effect placed on its target): explode where it stands
            hitTarget();
            return;
        }
        Vector3 position = transform.position;
        Vector3 goal = new Vector3(target.position.x, target.position.y, position.z);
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
        if (showSecondaryExplosion && secondaryExplosionPrefab != null && targetedCells != null)
        {
            foreach (Cell cell in targetedCells)
            {
                Instantiate(secondaryExplosionPrefab, cell.transform.position, Quaternion.identity);
            }
        }
        ProjectileHitTarget?.Invoke(this, EventArgs.Empty);
        Destroy(gameObject);
    }
}
