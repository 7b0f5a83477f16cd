/*
 * Runs a unit that attacks only its preselected target with a single missile and then removes
 * itself. canAttack copies the target from the AggroPreSelected component into UnitToAttack, which
 * Act, fire and applyDamage then use. Handlers on the game manager's destroyed and stasis events
 * also remove the unit once that target is gone. Removal raises the unit's self-destroyed event,
 * fades the sprite over one second and then destroys the object.
 */
using System;
using System.Collections;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Players;
using TbsFramework.UI.HUD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Random = System.Random;

namespace TbsFramework.Units.Abilities 
{

/// <summary>
/// Destroys itself when its preselected target is destroyed or enters stasis.
/// </summary>
/// <seealso cref="AttackAbility" />
    public class OuterShape : EliteAttack
    {
        public GameObject missilePrefab;

        protected override void Start()
        {
            base.Start();
            gm.OnUnitDestroyed += UnitDestroyed;
            gm.OnShipEnteredStasis += ShipEnteredStasis;
        }

        public override bool canAttack(Unit other, Cell sourceCell)
        {
            // Needs an AggroPreSelected component; UnitToAttack is overwritten on every call as a
            // side effect, so Act depends on a canAttack call having run first.
            AggroPreSelected temp = unit.GetComponent<AggroPreSelected>();
            UnitToAttack = temp.preselectedTarget;
            if (UnitToAttack == null) return false;

            return base.canAttack(other, sourceCell);
        }

        // Don't need to know what cell the unit is actually in.
        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }


        public void UnitDestroyed(object sender, AttackEventArgs args)
        {
            // The game manager events can arrive after this unit is gone, so the handler stops
            // when unit is null.
            if (unit == null) return;

            Unit sentUnit = (Unit) sender;
            AggroPreSelected temp = unit.GetComponent<AggroPreSelected>();
            Unit target = null;
            if (temp != null)
            {
                target = temp.preselectedTarget;
            }


            // Without an AggroPreSelected component target stays null, so only a null sender would
            // match.
            if (sentUnit == target)
            {
                StartCoroutine(DestroySelf());
            }
        }

        public void ShipEnteredStasis(object sender, EventArgs args)
        {
            if (unit == null) return;

            Unit sentUnit = (Unit) sender;
            AggroPreSelected temp = unit.GetComponent<AggroPreSelected>();
            Unit target = null;
            if (temp != null)
            {
                target = temp.preselectedTarget;
            }


            // Stasis of the preselected target removes this unit the same way its destruction
            // does.
            if (sentUnit == target)
            {
                StartCoroutine(DestroySelf());
            }
        }


        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid))

            {
                // UnitToAttack comes from the last canAttack call, not from the cellGrid passed
                // in.
                target = UnitToAttack.gameObject;
                
                unit.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
                unit.unitSprite.GetComponent<Animator>().SetTrigger("Attack");

                while (!attackAnimationEnded)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield return null;
        }

        public IEnumerator DestroySelf()
        {
            unit.invokeUnitSelfDestroyed();
            unit.unitSprite.GetComponent<SpriteRenderer>()
                .DOFade(0, 1f);
            
            // Delete self.
            yield return new WaitForSeconds(1f);
            Destroy(gameObject);
        }

        public override void fire()
        {
            var projectile = Instantiate(missilePrefab, ((BaseUnit)(unit)).muzzles[0].transform.position,
                    transform.rotation)
                .GetComponent<Missile>();
            projectile.target = UnitToAttack.transform;
            projectile.targetUnit = UnitToAttack;
            projectile.actorUnit = unit;
            projectile.ProjectileHitTarget += applyDamage;
        }

        public void applyDamage(object sender, System.EventArgs e)
        {
            ((Missile)sender).targetUnit.GetComponent<Unit>()
                .DefendHandler(unit, getAttackDamage((UnitToAttack)), TbsFramework.Units.AttackType.OTHER, false);
            // The hit both deals damage and starts removal, so the unit is gone one second after
            // its missile lands.
            StartCoroutine(DestroySelf());
        }

        private void Update()
        {
        }
    }
}
