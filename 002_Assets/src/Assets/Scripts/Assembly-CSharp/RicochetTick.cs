/*
 * Listens to the game manager's UnitDefended event from Start until the effect ends or is
 * destroyed, and acts only on canon hits dealt by this unit. For each stack it picks the nearest
 * living, visible unit of the other side within ricochetRange of the last target that has not been
 * hit yet, and deals it the original damage. That damage lands at once, or when a spawned Canon
 * projectile hits. The ricocheting flag keeps damage dealt by a bounce from starting new bounces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Units;
using UnityEngine;

/// <summary>
/// Ricochet: when the unit's canon shot hits an enemy, it bounces on to the nearest other enemy within
/// ricochetRange cells of the one hit, once per stack, dealing the same damage. Lasts the battle.
/// </summary>
public class RicochetTick : BaseStatusEffect
{
    public int ricochetRange = 2;
    // a canon ball flown from the hit enemy to the next one; without it the bounce lands at once
    public GameObject ricochetProjectile;

    /// <summary>
    /// True only while hitTarget deals bounce damage, so a canon hit that is itself a bounce does
    /// not chain further.
    /// </summary>
    private bool ricocheting;

    public override void Start()
    {
        base.Start();
        statusType = StatusType.Positive;
        unit.gm.UnitDefended += unitDefended;
    }

    public override void effectEnded()
    {
        base.effectEnded();
        if (unit != null && unit.gm != null)
        {
            unit.gm.UnitDefended -= unitDefended;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (unit != null && unit.gm != null)
        {
            unit.gm.UnitDefended -= unitDefended;
        }
    }

    public void unitDefended(object sender, AttackEventArgs e)
    {
        // this == null catches a destroyed component whose handler is still subscribed.
        if (this == null || ricocheting || stack <= 0 || unit == null)
        {
            return;
        }

        if (e.Attacker != unit || e.AttackType != AttackType.CANON || e.Damage <= 0 || e.Defender == null)
        {
            return;
        }

        // The first defender seeds the hit list, so bounces never come back to it. With 2 stacks:
        // A is hit, B is the nearest to A within range, then C is the nearest to B other than A
        // and B. If no unit qualifies, the chain stops early.
        var hit = new List<Unit> { e.Defender };
        Unit from = e.Defender;
        for (int i = 0; i < stack; i++)
        {
            Unit next = nextTarget(from, hit);
            if (next == null)
            {
                break;
            }
            hit.Add(next);
            bounce(from, next, e.Damage);
            from = next;
        }
    }

    private Unit nextTarget(Unit from, List<Unit> hit)
    {
        if (from == null || from.Cell == null)
        {
            return null;
        }

        // A player 0 unit bounces onto enemy units; a unit of any other side bounces onto the
        // player's ships.
        var candidates = (unit.PlayerNumber == 0
                ? cellGridManager.GetPlayerEnemyUnits()
                : cellGridManager.GetPlayerShipUnits())
            .Where(u => u != null && !hit.Contains(u) && u.currentArmor > 0 && !u.stealthMode && u.Cell != null
                        && from.Cell.GetDistance(u.Cell) <= ricochetRange)
            .OrderBy(u => from.Cell.GetDistance(u.Cell))
            .ToList();
        // Equal distances keep list order, because OrderBy is stable.
        return candidates.FirstOrDefault();
    }

    private void bounce(Unit from, Unit target, int damage)
    {
        SoundEffectManager.instance.ricochetProjectile();
        if (ricochetProjectile == null)
        {
            hitTarget(target, damage);
            return;
        }

        // Targets are all chosen right away, but with a projectile the damage is dealt only in its
        // ProjectileHitTarget handler, so it lands later.
        var canon = Instantiate(ricochetProjectile, from.transform.position, Quaternion.identity).GetComponent<Canon>();
        canon.target = target.transform.position;
        canon.targetUnit = target;
        canon.targetCell = target.Cell;
        canon.unit = unit;
        canon.canRicochet = false;
        canon.ProjectileHitTarget += (sender, args) => hitTarget(target, damage);
    }

    private void hitTarget(Unit target, int damage)
    {
        // Checked again when the damage lands: a target destroyed or at zero armor by then takes
        // nothing.
        if (this == null || target == null || target.currentArmor <= 0)
        {
            return;
        }

        ricocheting = true;
        try
        {
            // try/finally clears the flag even if DefendHandler throws.
            target.DefendHandler(unit, damage, AttackType.CANON, false);
        }
        finally
        {
            ricocheting = false;
        }
    }

    public override void turnEnded(object sender, EventArgs e)
    {
        // do not remove at the end of turn
    }
}
