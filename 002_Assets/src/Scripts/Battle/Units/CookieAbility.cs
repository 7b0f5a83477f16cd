/*
 * An ability for a cookie that never attacks. Act only records the grid and target, spends all
 * action points and waits half a second, and fireAttack and fire do nothing. consume plays the
 * attack animation on the Snacke head and flies the cookie to it, destroying the cookie on
 * arrival.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TbsFramework.Units.Abilities
{
    public class CookieAbility : AttackAbility
    {
        CellGrid cellGrid;
        public PlayerManager pm;
        public float movementSpeed = 1f;
        public GameObject canvasSmall;
        public GameManager gm;
        bool givereward = true;
        
        protected override void Start()
        {
            base.Start();

        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                this.cellGrid = cellGrid;
                target = UnitToAttack.gameObject;
                unit.ActionPoints = 0;
                yield return new WaitForSeconds(.5f);
            }

            yield return null;
        }

        public void consume(Snacke head)
        {
            head.unitSprite.GetComponent<Animator>().ResetTrigger("Attack");
            head.unitSprite.GetComponent<Animator>().SetTrigger("Attack");
            // Duration is distance divided by movementSpeed with a cubic ease-in, so 3 units at
            // speed 1 take 3 s.
            transform.DOMove(head.gameObject.transform.position, Vector2.Distance(transform.position, head.gameObject.transform.position)/ movementSpeed).SetEase(Ease.InCubic).OnComplete(destroySelf);
        }

        public void destroySelf() {
            Destroy(this.gameObject); 
        }

        protected override void fireAttack()
        {
        }

        public override void fire()
        {
            
        }

    }
}
