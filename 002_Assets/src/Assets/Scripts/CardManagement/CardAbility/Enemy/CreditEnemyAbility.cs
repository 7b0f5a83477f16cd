/*
 * Runs an enemy that counts down three of its turns and then escapes, paying the player a random
 * amount of credits only if it is destroyed first. Start subscribes the reward handler to the
 * unit's UnitDestroyed event, shows a spawn popup, sets the unit's displayed turn count to 3 and
 * notifies the game manager. Each qualifying Act call advances a private counter and shows the
 * turns left. The third one fades the sprite, clears the reward flag and destroys the unit. That
 * flag is the only state the countdown shares with the destruction handler.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.Feedbacks;
using TbsFramework.Cells;
using TbsFramework.Grid;
using Unity.VisualScripting;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class CreditEnemyAbility : AttackAbility
    {
        private CellGrid cellGrid;
        /// <summary>
        /// Counts qualifying Act calls from 0. It drives the Animator's Turns parameter and the
        /// remaining-turns value copied onto unit.numberOfTurns.
        /// </summary>
        private int numberOfTurns;
        public PlayerManager pm;
        /// <summary>
        /// Cleared just before the escape destroys the unit, so that destruction grants no credits.
        /// </summary>
        private bool givereward = true;
        public GameObject canvasSmall;
        public GameManager gm;


        public PyramidEnrage enrage;


        protected override void Start()
        {
            base.Start();
            enrage = gameObject.GetComponent<PyramidEnrage>();
            unit.UnitDestroyed += onUnitDestroyed;
            pm = ReferenceManager.instance.playerManager;
            string floatTextTitle = LocalHelper.GetValueForKeyInEnemy("creditegg");
            popupTextManager.spawnText(floatTextTitle, unit.transform,"string");
            gm = ReferenceManager.instance.gameManager;
            // Seeds the status panel with the full three-turn countdown before the first Act call
            // lowers it.
            unit.numberOfTurns = 3;
            unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
            
            gm.onCreditBearerSpawned();
            

        }


        public void onUnitDestroyed(object sender, AttackEventArgs e)
        {
            // Once the escape branch has cleared the flag, any later destruction callback returns
            // here without a popup or credits.
            if (!givereward)
            {
                return;
            }
            
           
            // The credit amount comes from the battle random source with bounds 20 and 60, and the
            // same value is shown in the popup and added to the player.
            int reward = RandomManager.instance.battleRandom.Next(20,60);
            popupTextManager.spawnText("<style=times>+"+reward.ToString()+"</style> <sprite name=creditIcon>", unit.transform,"string");
           
            gm.playerManager.addCredit_animated(reward,this.transform.position);
            
            
            
        }

        public void applyMissileDamage(object sender, System.EventArgs e)
        {
            ((Missile)sender).targetUnit.DefendHandler(((Missile)sender).actorUnit, getAttackDamage(((Missile)sender).targetUnit), AttackType.OTHER, bypassShield: false);
        }

    

        public override IEnumerator Act(CellGrid cellGrid)
        {
            // A turn only counts when the unit can act and its target is attackable from its cell;
            // otherwise the countdown stays where it is.
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                this.cellGrid = cellGrid;
                target = UnitToAttack.gameObject;
                unit.ActionPoints = 0;
                numberOfTurns++;
                unit.unitSprite.GetComponent<Animator>().SetInteger("Turns", numberOfTurns);
               
                if (numberOfTurns<3)
                {
                    

                    // From a fresh counter, the first call gives 1 and so 2 turns left, and the
                    // second gives 2 and so 1 left. The third reaches 3 and takes the escape
                    // branch.
                    int turnsLeft = 3 - numberOfTurns;
                    unit.numberOfTurns = turnsLeft;
                    unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
                    
                    if (turnsLeft==2)
                    {
                        SoundEffectManager.instance.cardDevourerTMinusTwo(); 
                    }else if (turnsLeft==1)
                    {
                        SoundEffectManager.instance.cardDevourerTMinusOne();
                    }else if (turnsLeft==0)
                    {
                        SoundEffectManager.instance.cardDevourerTimeIsNow();
                    }
                    
                    string floatTextTitle = LocalHelper.GetValueForKeyInUI("countdown");
                    popupTextManager.spawnText(floatTextTitle+turnsLeft.ToString(), unit.transform,"string");
                    yield return new WaitForSeconds(.5f);  
                }
                else
                {
                    //ESCAPE
                    
                    
                    string floatTextTitle = LocalHelper.GetValueForKeyInUI("escaping");
                    popupTextManager.spawnText(floatTextTitle, unit.transform,"string");
                    givereward = false;

                    this.unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0f,1f);
                    canvasSmall.SetActive(false);
                    fire();
                    yield return new WaitForSeconds(1f);
                    // Announces the unit's death after the 1 s fade, then destroys the GameObject
                    // 0.1 s later through Invoke rather than during this coroutine step.
                    unit.invokeUnitSelfDestroyed();
                    Invoke(nameof(destroySelf),.1f);
                }
                
               
              
            }
            

            yield return null;
        }

        public void destroySelf()
        {
            Destroy(gameObject);
        }
        protected override void fireAttack()
        {
            
        }

        /// <summary>
        /// Left empty, so the fire() call in the escape branch launches nothing.
        /// </summary>
        public override void fire()
        {
        }

    }
}
