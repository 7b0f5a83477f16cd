/*
 * Implements an elite enemy attack that gives madness to every player ship, with each amount drawn
 * between minStack and maxStack. Start sets both bounds to their defaults of 10 and 14. Each
 * qualifying skill card played on this unit halves both bounds through ShouldDeplete. The next
 * fireAttack uses the reduced range and then restores the defaults. Act runs the attack directly
 * and polls the fired flag until firingComplete sets it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;


namespace TbsFramework.Units.Abilities
{
    public class DepleteAttackCard : EliteAttack, CardDepleteModifier
    {
        public int defaultMinStack = 10;
        public int defaultMaxStack = 14;
        /// <summary>
        /// These initial values are replaced by the defaults in Start, and again after every
        /// attack.
        /// </summary>
        public int minStack = 3;
        public int maxStack = 6;

        
        protected override void Start()
        {
            base.Start();
            gm.cellGridManager.EnemyTurnEnded += EnemyTurnEnded;
            minStack = defaultMinStack;
            maxStack = defaultMaxStack;
        }
        
        protected override void fireAttack()
        {
           
            int itemsToSteal = 0;

            foreach (Unit enemy in cellGridManager.GetPlayerShipUnitsWithPayload())
            {
          
                // Each ship gets its own random draw, so ships can receive different amounts in
                // one attack.
                itemsToSteal = RandomManager.instance.battleRandom.Next(minStack, maxStack);
                ReferenceManager.instance.tickManager.AddMadness(enemy, itemsToSteal);
                
                logger.Info("Adding madness: "+itemsToSteal.ToString());
                
            }
           
            // Restores the full range so halving from skill cards lasts for one attack only.
            minStack = defaultMinStack;
            maxStack = defaultMaxStack;
            firingComplete();
        }

 

        public void EnemyTurnEnded(object sender, System.EventArgs e)
        {
          
        }

        public override bool canAttack(Unit other, Cell sourceCell)
        {
            if (other == null) return false;
            if (other.disabledThisCombat) return false;
            return true;
        }

        public override bool canAttack(Unit other, Cell otherCell, Cell sourceCell)
        {
            return canAttack(other, sourceCell);
        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            // Cleared before firing so the loop below waits for this attack's firingComplete.
            fired = false;
            fireAttack();
            while (!fired)
            {
                yield return new WaitForSeconds(0.1f);
            }

            yield return null;
        }

        public bool ShouldDeplete(CardPlayedArgs cardPlayedArgs)
        {

            // Depletion only applies while the ability is active, and never to RITUAL-faction
            // cards.
            if (!abilityActive)
            {
                return false;
            }
            
           
            Card.CardType cardType = cardPlayedArgs.card.getCardType();
            if (cardPlayedArgs.card.GetCardFaction() == Card.CardFaction.RITUAL)
            {
                return false;
            }
            if (cardType == Card.CardType.Skill)
            {
                // Only skill cards aimed at this unit shrink the next attack. Integer halving
                // takes 10-14 to 5-7, and a second card gives 2-3.
                if (cardPlayedArgs.targetedUnit!=null && cardPlayedArgs.targetedUnit == unit)
                {
                    
                    logger.Info("Depleting attack card");
                    
                    
                    if (minStack!=0)
                    {
                        minStack=minStack/2;
                    }

                    if (maxStack!=0)
                    {
                        maxStack=maxStack/2;
                        
                    }
                    
                    // Refreshes the intent label so it shows the reduced range at once.
                    gameObject.GetComponent<DeclareTargetIntent>().damageText.text = getAttackDamageText(null);
                    // The popup always reads 50 percent, whatever the current bounds are.
                    popupTextManager.spawnText("<style=purple>-"+10*5+"% </style> <sprite name=madness>", unit.transform, "string");
                    return true;
                }
               
            }

            return false;
        }

        public override string getAttackDamageText(Unit target)
        {
            int minDamage =
                Mathf.Max(AttackDamage + getDamageModifiers(AttackDamage, target), 0);

            // Shows the madness range, not damage, for example "(10-14)" before any skill card is
            // played.
            return "<style=purple>(" + minStack.ToString() + "-" + maxStack.ToString() + ")</style> <sprite name=\"madness\">";
        }
    }
}
