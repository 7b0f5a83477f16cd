/*
 * Runs an elite enemy's attack. The unit turns toward its target, plays an animation, a sound and
 * a particle pulse, and deals damage after a short delay. It also builds the next-ability icon and
 * refreshes the unit's localized name and description panels. Act drives the sequence:
 * lookAtTargetAnimation calls back turningComplete, which runs fireAttack and then firingComplete,
 * and firingComplete sets the fired flag that Act polls. Start caches the manager, logger and UI
 * references the other members use, so it must run before them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine;
using DG.Tweening;
using TbsFramework;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TMPro;
using UnityEngine.UI;
using Febucci.UI;
using Febucci.UI.Core;
using AK.Wwise;

namespace TbsFramework.Units.Abilities {
    public class EliteAttack : AttackAbility {
        protected CLogger logger;
        public Unit nextTarget;
        public DeclareTargetIntent declareTargetIntent;
        public int abilityIndToPlay;
        public GameObject nextAbilityPanel;
        public GameObject nextAbilityContainerPrefab;
        public TextMeshProUGUI descriptionText;
        public TextMeshPro enemyDescriptionText;
        public GameManager gm;
        public TickManager tickManager;
        public EnemyAttackAnimation enemyAttackAnimation;
        public Sprite sprite;
        public ParticleSystem particlePulse;
        public string description;
        public string descriptionKey;
        public Animator m_Animator;
        public EnrageBase enrage;
        public bool disableShowIntent;
        public int enrageBonusDamage;
        public string attackAnimName = "Attack";
        public GameObject auraEffect;
        public AK.Wwise.Event attackSound;
        /// <summary>
        /// Unit names whose UnitNameLocalizedKey adjustNextAbilityText leaves untouched. The names
        /// are compared against BaseUnit.UnitName.
        /// </summary>
        private List<string> bossMinions = new List<string>();
        protected override void Start() {
            base.Start();
            gm = ReferenceManager.instance.gameManager;
            logger = Singleton<CLogManager>.Instance.GetLogger(this);
            enrage = this.gameObject.GetComponent<EnrageBase>();
            declareTargetIntent = GetComponent<DeclareTargetIntent>();
            unit = GetComponent<Unit>();
            cellGridManager = ReferenceManager.instance.cellGrid;
            tickManager = ReferenceManager.instance.tickManager;

            // Start requires the Unit to carry a ShowStatusBigPanel, since its
            // enemyDescriptionText is read on the next line.
            ShowStatusBigPanel ssbp = unit.GetComponent<ShowStatusBigPanel>();
            this.enemyDescriptionText = ssbp.enemyDescriptionText;
            bossMinions.Add("eelcharger");
            bossMinions.Add("outershape");
            bossMinions.Add("toadminion");
        }
        protected override void fireAttack() {
            // Without a target nothing plays. Act sets target before turning, so a normal attack
            // reaches the effects below.
            if (target == null) return;
            if (m_Animator != null)
            {
                // Clearing the trigger before setting it removes any trigger still pending from an
                // earlier call.
                m_Animator.ResetTrigger(attackAnimName);
                m_Animator.SetTrigger(attackAnimName);
            }
            if(enemyAttackAnimation != null){
                // Casting to BaseUnit requires the unit to be a BaseUnit, because its muzzles are
                // passed to the animation.
                enemyAttackAnimation.fireAnimation(target, ((BaseUnit)unit).muzzles); 
            }

            if(attackSound != null)
                attackSound.Post(SoundEffectManager.instance.gameObject);

            if(particlePulse != null)
                particlePulse.Play();
        }

        /// <summary>
        /// Passed as the completion callback of lookAtTargetAnimation. It fires once the unit has
        /// turned and then marks the attack finished.
        /// </summary>
        public virtual void turningComplete() {
            this.fireAttack();
            this.firingComplete();
        }       
  
        /**
        Returns a random available Cellfrom the grid. Return null if there are no cells available
        */
        protected Cell getRandomTeleportCell() {
            // Picks uniformly among untaken cells using the battle random generator. Next's upper
            // bound is exclusive, so with 3 free cells the index is 0, 1 or 2.
            List<Cell> availableCells = gm.cellGridManager.Cells.Where(cell => cell.IsTaken == false).ToList();
            if(availableCells.Count == 0) return null;

            return availableCells[RandomManager.instance.battleRandom.Next(0, availableCells.Count)];
        }
        protected Cell getRandomTeleportCell(int minRange, int maxRange, Cell cellRef) {
            // Both range bounds are inclusive. With minRange 2 and maxRange 3, only free cells at
            // distance 2 or 3 from cellRef qualify. cellRef must not be null.
            List<Cell> availableCells = gm.cellGridManager.Cells.Where(cell => cell.IsTaken == false && cellRef.GetDistance(cell) <= maxRange && cellRef.GetDistance(cell) >= minRange).ToList();

            if(availableCells.Count == 0) return null;

            return availableCells[RandomManager.instance.battleRandom.Next(0, availableCells.Count)];
        }
        public virtual void firingComplete() {
            // Setting fired releases the polling loop in Act, and the unit's action points are
            // drained to zero.
            this.fired = true;
            this.unit.ActionPoints = 0;
        }

        public override IEnumerator Act(CellGrid cellGrid) {
            // Only checks whether the target can be hit from the unit's current cell. If it
            // cannot, the coroutine yields once and ends without an attack.
            if(canAttack(UnitToAttack, UnitReference.Cell)) {
                target = UnitToAttack.gameObject;
                this.fired = false;
                this.lookAtTargetAnimation(target.gameObject, turningComplete);
                while (!fired) {
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(0.4f); //tiempo entre el attack y el daño
                // Damage is computed here, after the waits, so modifiers that change during the
                // delay are included.
                target.GetComponent<Unit>().DefendHandler(this.unit, this.getAttackDamage(target.GetComponent<Unit>()), TbsFramework.Units.AttackType.OTHER, false);
                
                yield return new WaitForSeconds(0.5f);
            }
            yield return null;
        }

        public override void activateAbility() {
            base.activateAbility();
            if(auraEffect!=null)
            	auraEffect.SetActive(true);
        }
        public override void deactivateAbility() {
            base.deactivateAbility();

            if(auraEffect!=null)
            	auraEffect.SetActive(false);     
        }
        /// <summary>
        /// Without an EnrageBase the total is clamped at zero, e.g. 5 + (-7) gives 0. With one,
        /// enrageBonusDamage is added only while enraged and the sum is not clamped, e.g. 5 + 1 + 4
        /// = 10.
        /// </summary>
        public override int getAttackDamage(Unit target) {
            if(enrage == null){
                return Mathf.Max(this.AttackDamage + this.getDamageModifiers(this.unit.AttackFactor, target), 0);
            }
            else{
                return this.AttackDamage + this.getDamageModifiers(this.unit.AttackFactor, target) + (enrage.enraged?enrageBonusDamage:0);
            }
            
        }
        /// <summary>
        /// The target line shows unless disableShowIntent is set. Showing it also triggers the
        /// aggro cooldown and intent declaration. Only the first existing child of the panel is
        /// destroyed, and Unity's Destroy takes effect at the end of the frame.
        /// </summary>
        public GameObject addNextAbilityContainer(Sprite sprite) {
            if(this.declareTargetIntent == null){
                declareTargetIntent = GetComponent<DeclareTargetIntent>();
            }
            if(disableShowIntent){
                declareTargetIntent.targetLineEnabled = false;
            }else{
                declareTargetIntent.targetLineEnabled = true;
                this.aggro.aggroCooldown();
                this.aggro.declareIntent();
            }
            
            if(nextAbilityPanel.transform.childCount > 0) 
                Destroy(nextAbilityPanel.transform.GetChild(0).gameObject);

            // The container is created at the world origin and then parented to the panel. Its
            // local scale is reset to 1 afterward so the parent's scale does not shrink or stretch
            // it.
            GameObject nextAbilityContainer = Instantiate(nextAbilityContainerPrefab, new Vector3(0,0,0), Quaternion.identity);

            nextAbilityContainer.GetComponent<NextAbilityIcon>().eliteAttack = this;
            BaseUnit unit = this.unit as BaseUnit;
            this.enemyDescriptionText.text = LocalHelper.GetLocalizedTextInTable(unit.UnitName, "enemy_local");
            nextAbilityContainer.transform.SetParent(nextAbilityPanel.transform);
            nextAbilityContainer.transform.localScale = new Vector3(1f, 1f, 1f);

            return nextAbilityContainer;
        }
        /// <summary>
        /// Applies the same intent toggling as addNextAbilityContainer. It then looks up
        /// descriptionKey in the "enemy_local" table and pushes the text into the unit's
        /// description fields and keyword UI.
        /// </summary>
        public void adjustNextAbilityText() {
            if(this.declareTargetIntent == null){
                declareTargetIntent = GetComponent<DeclareTargetIntent>();
            }
            if(disableShowIntent){
                declareTargetIntent.targetLineEnabled = false;
            } else{
                declareTargetIntent.targetLineEnabled = true;
                this.aggro.aggroCooldown();
                this.aggro.declareIntent();
            }

            string localized_desc = LocalHelper.GetLocalizedTextInTable(descriptionKey, "enemy_local");
            BaseUnit unit = this.unit as BaseUnit;

            // Units other than the listed boss minions take descriptionKey as their name key, so
            // the name shown below follows the current ability.
            if(!bossMinions.Contains(unit.UnitName)){
                unit.UnitNameLocalizedKey = this.descriptionKey;
            }
            unit.localizedDescription = localized_desc;
            // The keyword manager underlines keywords in the localized description before it is
            // displayed.
            unit.unitDescription.GetComponent<KeywordUI>().descriptionText.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(localized_desc);
            unit.unitDescription.GetComponent<KeywordUI>().nameText.text = LocalHelper.GetLocalizedTextInTable(unit.UnitNameLocalizedKey,"enemy_name_local");
            
        }

        public void statusHIghlighted(string text){
        }
        public void statusDehighlithed(){
        }
    }
}
