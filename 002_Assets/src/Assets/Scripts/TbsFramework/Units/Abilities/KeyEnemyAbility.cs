/*
 * Drives an enemy that counts down three of its own turns and then escapes, giving the player a
 * key only if it is destroyed before escaping. Start announces the unit, sets the shown countdown
 * to 3 and notifies the game manager that a credit bearer spawned. Each Act call that passes the
 * attack check advances a private turn counter and feeds it to the animator. On the first two such
 * calls it shows the remaining count; on the third it fades the unit out, disables the reward and
 * removes the object. The attack methods have empty bodies, so this unit deals no damage on its
 * turn.
 */
using System.Collections;
using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using UnityEngine.UI;

namespace TbsFramework.Units.Abilities
{
    /// <seealso cref="AttackAbility" />
    public class KeyEnemyAbility : AttackAbility
    {
        private CellGrid cellGrid;

        /// <summary>
        /// Counts Act calls that passed the attack check; unit.numberOfTurns holds the number shown
        /// to the player instead.
        /// </summary>
        private int numberOfTurns = 0;

        public PlayerManager pm;

        public GameObject canvasSmall;

        public GameManager gm;

        /// <summary>
        /// Cleared when the unit escapes, so onUnitDestroyed grants no key for that exit.
        /// </summary>
        private bool givereward = true;

        public PyramidEnrage enrage;

        public GameObject keyIcon;

        protected override void Start()
        {
            base.Start();
            enrage = gameObject.GetComponent<PyramidEnrage>();
            unit.UnitDestroyed += onUnitDestroyed;
            pm = ReferenceManager.instance.playerManager;
            string text = LocalHelper.GetValueForKeyInEnemy("keyegg");
            popupTextManager.spawnText(text, unit.transform);
            gm = ReferenceManager.instance.gameManager;
            unit.numberOfTurns = 3;

            unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();
            gm.onCreditBearerSpawned();

        }

        public void onUnitDestroyed(object sender, AttackEventArgs e)
        {
            // A destroy event after the escape branch has run returns here without popup or key.
            if (!givereward) return;

            popupTextManager.spawnText("<style=times>+" + 1 + "</style> <sprite name=creditIcon>", unit.transform);
            gm.playerManager.addKey_animated(transform.position);
            keyIcon.SetActive(false);
        }
        
         public void applyMissileDamage(object sender, System.EventArgs e)
        {
            ((Missile)sender).targetUnit.DefendHandler(((Missile)sender).actorUnit,
                getAttackDamage(((Missile)sender).targetUnit)
                , TbsFramework.Units.AttackType.OTHER, false);

        }

        public override IEnumerator Act(CellGrid cellGrid)
        {
            if (CanPerform(cellGrid) && UnitReference.IsUnitAttackable(UnitToAttack, UnitReference.Cell))

            {
                
                this.cellGrid = cellGrid;
                target = UnitToAttack.gameObject;
                unit.ActionPoints = 0;
                numberOfTurns++;
                unit.unitSprite.GetComponent<Animator>().SetInteger("Turns", numberOfTurns);

                // First call: numberOfTurns 1 shows 2 remaining; second call shows 1; the third
                // call takes the escape branch.
                if (numberOfTurns < 3)
                {
                    var numOfTurns = 3 - numberOfTurns;
                    unit.numberOfTurns = numOfTurns;
                    unit.GetComponent<ShowStatusBigPanel>().forceUpdateUnitText();

                    if (numOfTurns == 2)
                    {
                        SoundEffectManager.instance.cardDevourerTMinusTwo();
                    }
                    else if (numOfTurns == 1)
                    {
                        SoundEffectManager.instance.cardDevourerTMinusOne();
                    }
                    else if (numOfTurns == 0)
                    {
                        SoundEffectManager.instance.cardDevourerTimeIsNow();
                    }

                    string text = LocalHelper.GetValueForKeyInUI("countdown");
                    popupTextManager.spawnText(text + numOfTurns, unit.transform);

                    yield return new WaitForSeconds(0.5f);
                }

                else
                {
                    string text = LocalHelper.GetValueForKeyInUI("escaping");
                    popupTextManager.spawnText(text, unit.transform);
                    // Cleared before the unit is removed so the reward handler returns early for
                    // this exit.
                    givereward = false;
                    unit.unitSprite.GetComponent<SpriteRenderer>()
                        .DOFade(0, 1f);
                    canvasSmall.SetActive(false);
                    fire();
                    yield return new WaitForSeconds(1f);
                    unit.invokeUnitSelfDestroyed();
                    // The object is destroyed 0.1 s after the self-destroyed event is raised,
                    // through Invoke rather than directly inside the coroutine.
                    Invoke(nameof(destroySelf), 0.1f);
                }
            }

            yield return null;
        }

        public void destroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Overridden with an empty body, so the fire call in the escape branch does nothing.
        /// </summary>
        protected override void fireAttack()
        {
        }


        public override void fire()
        {
        }
    }
}
