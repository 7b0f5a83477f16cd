/*
 * Countdown enemy that escapes after its third counted action and grants a sanity shard only if it
 * is destroyed before then. Start announces the unit, sets its visible counter to 3 and tells the
 * game manager that a shard bearer has spawned. Each Act counts down with sounds, popup text and
 * an animator integer. On the third counted Act the unit fades out, hides its small canvas and
 * removes itself. onUnitDestroyed awards the shard through the player manager unless escaping has
 * cleared giveshard.
 */
using System.Collections;
using DG.Tweening;
using TbsFramework.Grid;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
    public class SanityEnemyAbility : AttackAbility
    {
        

        public GameObject missilePrefab;
        public PyramidEnrage enrage;
        private Grid.CellGrid cellGrid;
        /// <summary>
        /// Counts the actions that passed the checks in Act; this count drives both the countdown
        /// and the Turns animator parameter.
        /// </summary>
        private int numberOfTurns;
        /// <summary>
        /// Cleared on escape so that removing the unit does not pay out a shard.
        /// </summary>
        private bool giveshard = true;

        public PlayerManager pm;
        public GameObject canvasSmall;

        protected override void Start()
        {
            base.Start();
            enrage = gameObject.GetComponent<PyramidEnrage>();
            unit.UnitDestroyed += onUnitDestroyed;
            pm = ReferenceManager.instance.playerManager;
            
            var popupText = LocalHelper.GetValueForKeyInEnemy("shardegg");
            popupTextManager.spawnText(popupText, unit.transform, "string");
            unit.numberOfTurns = 3;
            unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
            
            ReferenceManager.instance.gameManager.onSanityShardBearerSpawned();
        }

       
        public void onUnitDestroyed(object sender, AttackEventArgs e)
        {
            if (!giveshard)
                return;
            SoundEffectManager.instance.sanityShardAdded();
            popupTextManager.spawnText("<style=times>+1</style> <sprite name=sanityIcon>", unit.transform, "string");
            // The shard is added with an animation that starts from this unit's world position.
            pm.addRealityAnchorAnimated(transform.position);
        }

        /// <summary>
        /// Handler for a missile's hit event: the missile carries both the attacker and the target,
        /// and damage is worked out for that target.
        /// </summary>
        public void applyMissileDamage(object sender, System.EventArgs e)
        {
            var missile = (Missile) sender;
            missile.targetUnit.DefendHandler(missile.actorUnit, getAttackDamage(missile.targetUnit), AttackType.OTHER, false);
        }
        public override IEnumerator Act(Grid.CellGrid cellGrid)
        {

            // Both CanPerform and an attackable target are required, so an action that fails
            // either check does not advance the countdown.
            if (CanPerform(cellGrid)
                && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))
            {
                 this.cellGrid = cellGrid;
                 target = UnitToAttack.gameObject;
                 
                 unit.ActionPoints = 0;

                 numberOfTurns += 1;
                 unit.unitSprite.GetComponent<Animator>().SetInteger("Turns", numberOfTurns);
                 
                 if (numberOfTurns < 3)
                 {
                     // For example, the first counted action gives 3 - 1 = 2 and the second gives
                     // 1; the third goes to the escape branch.
                     var turnNumber = 3 - numberOfTurns;
                     unit.numberOfTurns = turnNumber;
                     unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();

                     if (turnNumber == 2)
                     {
                         SoundEffectManager.instance.cardDevourerTMinusTwo();
                     }else if (turnNumber == 1)
                     {
                         SoundEffectManager.instance.cardDevourerTMinusOne();
                     }else if (turnNumber == 0)
                     {
                         SoundEffectManager.instance.cardDevourerTimeIsNow();
                     }
                     
                     var popupText = LocalHelper.GetValueForKeyInUI("countdown");
                     popupTextManager.spawnText(popupText + turnNumber, unit.transform, "string");
                     yield return new WaitForSeconds(0.5f);
                 }
                 else
                 {
                     var popupText = LocalHelper.GetValueForKeyInUI("escaping");
                     popupTextManager.spawnText(popupText, unit.transform, "string");
                     // Cleared before the self-destroy call so that onUnitDestroyed returns
                     // without a reward.
                     giveshard = false;
                     unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 1);
                     canvasSmall.SetActive(false);
                     fire();
                     yield return new WaitForSeconds(1f);
                     // The self-destroyed event is raised first, and the GameObject is destroyed
                     // 0.1 s later through Invoke.
                     unit.invokeUnitSelfDestroyed();
                     Invoke(nameof(destroySelf), 0.1f);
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

        public override void fire()
        {
            
        }

        
    }
}
