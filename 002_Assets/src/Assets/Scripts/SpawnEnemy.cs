/*
 * Runs an enemy spawn portal on one hex cell. On Start it registers as a cell effect and shows a
 * preview of the unit it will spawn when any ShowSpawningEnemies provider asks for it. After one
 * second it becomes awake, and it spawns at once if forceSpawn is set. portalKnockback clears the
 * portal cell before spawning. Units on the cell take escalating damage and are pushed to a random
 * neighbour, and turrets on it are terminated. Spawn then waits 0.2 seconds and calls createUnit,
 * which scales the new unit's stats, sets its spawn flags and adds it to the grid.
 */
using DefaultNamespace;
using System.Collections;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.HOMMExample;
using TbsFramework.Units;
using TbsFramework.Units.Abilities;
using UnityEngine;


public class SpawnEnemy : MonoBehaviour, CellEffectInterface
{
    public GameObject unitPrefab;
    public Cell cell;
    private CellGrid cellGridManager;
    private Animator anim;
    public GameObject popupText;
    private bool objectAwake = false;
    public PopupTextManager popupTextManager;

    /// <summary>
    /// Value copied to the new unit's disabledThisTurn, unless any attack-after-spawn modifier is
    /// active.
    /// </summary>
    public bool disabledOnSpawn;
    /// <summary>
    /// When set, the portal spawns by itself once it wakes, one second after Start.
    /// </summary>
    public bool forceSpawn;
    /// <summary>
    /// Fractional change applied to each attack's damage at spawn; for example, 0.5 adds half the
    /// damage, rounded up.
    /// </summary>
    public float damageMod;
    public float healthMod;

    [SerializeField]
    public int damageToBlocking = 2;
    /// <summary>
    /// Cleared by createUnit, so once a unit is spawned, blockers on the cell are neither damaged
    /// nor pushed, though turrets there are still terminated.
    /// </summary>
    public bool blockingDamageEnabled = true;

    public Unit preselectedTarget;
    
    /// <summary>
    /// Reset at the start of every portalKnockback call; while it is true, Spawn does nothing.
    /// </summary>
    public bool knockedBackThisTurn = false;
    public bool unitEnraged = false;
    public GameObject preview;

    public bool spawned;
    public bool initialCombatWave = false;

    private void Awake()
    {
        cellGridManager = ReferenceManager.instance.cellGrid;
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        popupTextManager = ReferenceManager.instance.popupTextManager;
        var local = LocalHelper.GetValueForKeyInUI("enemy_portal");
        popupTextManager.spawnText(local, gameObject.transform, "string");

        ((HOMMHex) cell).addEffect(this, true);

        // The preview copies the prefab's sprite and animator controller, so it looks like the
        // unit that will appear, and it is hidden when Spawn runs.
        if (shouldShowSpawningEnemies() && !spawned)
        {
            preview.GetComponent<SpriteRenderer>().sprite =
                unitPrefab.GetComponent<Unit>().unitSprite.GetComponent<SpriteRenderer>().sprite;
            preview.GetComponent<Animator>().runtimeAnimatorController =
                unitPrefab.GetComponent<Unit>().unitSprite.GetComponent<Animator>().runtimeAnimatorController;
            preview.gameObject.SetActive(true);
        }

        StartCoroutine(activate());
    }

    IEnumerator activate()
    {
        yield return new WaitForSeconds(1f);
        objectAwake = true;
        if (forceSpawn)
        {
            Spawn();
        }
    }


    /// <summary>
    /// True when any registered provider asks for spawning enemies to be shown; the list is copied
    /// before it is iterated.
    /// </summary>
    public bool shouldShowSpawningEnemies()
    {
        foreach (ShowSpawningEnemies x in ReferenceManager.instance.ShowSpawningEnemies.ToArray())
        {
            if (x.shouldShowSpawningEnemies())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when any registered provider turns portal damage off; blockers are then still pushed,
    /// but they take no damage.
    /// </summary>
    public bool getIsPortalDamageDisabled()
    {
        foreach (DisablePortalDamageInterface x in ReferenceManager.instance.DisablePortalDamageInterfaces.ToArray())
        {
            if (x.disablePortalDamageMod())
            {
                return true;
            }
        }

        return false;
    }

    public void Close()
    {
        // Unity's overloaded comparison makes this true for a destroyed component, so a late call
        // on a dead portal does nothing.
        if (this == null)
        {
            return;
        }

        anim.SetBool("PortalClose", true);
        // Closing a portal can end the battle, so the grid checks whether the game is finished.
        ReferenceManager.instance.cellGrid.CheckGameFinished();
    }


    public void Open()
    {
        if (this == null)
        {
            return;
        }

        anim.SetBool("PortalOpen", true);
    }


    void OnDestroy()
    {
        if (cellGridManager == null)
        {
            return;
        }

        // Removes the portal from the grid's portal registry and from its cell's effects; this is
        // skipped when Awake never found a grid.
        cellGridManager.RemoveSpawnEnemyPortal(this);
        ((HOMMHex) cell).removeEffect(this);
    }

    public bool portalKnockback()
    {
        knockedBackThisTurn = false;
        if (cell.IsTaken)
        {
            if (blockingDamageEnabled)
            {
                // Iterates over a copy of the unit list, so the loop does not depend on the live
                // collection while units are damaged and pushed.
                foreach (var unit in cellGridManager.GetAllUnitsWithPayload().ToArray())
                {
                    if (unit == null)
                        continue;
                    if (unit.Cell == cell)
                    {
                        if (!getIsPortalDamageDisabled())
                        {
                            unit.DefendHandler(null, damageToBlocking, AttackType.SPAWN_PORTAL, false);
                            SoundEffectManager.instance.collision();
                            damageToBlocking += 2;
                        }

                        //random direction knockback
                        //might be better if we find the most optimal direction this is just a momentum pushback of the enemies
                        List<Cell> neighbors = unit.Cell.GetNeighbours(cellGridManager.Cells);
                        // The upper bound of Next is exclusive, so each neighbour is equally
                        // likely; with 6 neighbours the index ranges from 0 to 5.
                        Cell randomNeighbor = neighbors[RandomManager.instance.battleRandom.Next(0, neighbors.Count)];
                        knockedBackThisTurn = true;
                        unit.pushToCell(randomNeighbor,0);
                        
                        //have to use the method pushToCell to deal with multi hex units
                    }
                }
            }

            //destroy turrets on impact
            foreach (var x in cellGridManager.GetTurrets().ToArray())
            {
                if (x.Cell == cell)
                {
                    x.terminate();
                }
            }

            // Returns true whenever the cell was taken at the time of the call, even if no unit
            // was pushed.
            return true;
        }

        return false;
    }

    public void Spawn()
    {
        // Spawn is skipped while the cell is occupied or a blocker was pushed this turn.
        if (cell.IsTaken)
        {
            return;
        }

        if (knockedBackThisTurn)
        {
            return;
        }


        if (objectAwake)
        {
            var local = LocalHelper.GetValueForKeyInUI("spawning");
            popupTextManager.spawnText(local, transform.position);
        }

        spawned = true;
        preview.SetActive(false);
        // The method is invoked by name after 0.2 seconds, so the string must match createUnit
        // exactly.
        Invoke("createUnit", 0.2f);

        anim.SetBool("PortalOpen", true);
    }

    private bool getDisabledAfterSpawnModifier()
    {
        foreach (EnemiesAttackAfterSpawnInterface x in ReferenceManager.instance.EnemiesAttackAfterSpawnInterfaces
                     .ToArray())
        {
            if (x.attackAfterSpawn())
            {
                return true;
            }
        }

        return false;
    }

    public void createUnit()
    {
        // From here on, portalKnockback no longer damages or pushes units on this cell.
        blockingDamageEnabled = false;
        GameObject unitCopy = Instantiate(unitPrefab, new Vector3(
            gameObject.transform.position.x,
            gameObject.transform.position.y,
            gameObject.transform.position.z), Quaternion.identity);

        Unit unit = unitCopy.GetComponent<Unit>();
        if (healthMod != 0)
        {
            // Each change is rounded away from zero by taking the ceiling of its size. With
            // maxArmor 10, a healthMod of 0.25 gives 10 + 3 = 13, and a healthMod of -0.25 gives
            // 10 - 3 = 7.
            unit.maxArmor += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.maxArmor * Mathf.Abs(healthMod)));
            unit.currentArmor += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.currentArmor * Mathf.Abs(healthMod)));

            unit.maxShield += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.maxShield * Mathf.Abs(healthMod)));
            unit.currentShield += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.currentShield * Mathf.Abs(healthMod)));

            // A reduction can bring maxArmor to 0, for example healthMod -1 on 5 armor; the unit
            // is then set to 1 max and 1 current armor.
            if (unit.maxArmor == 0)
            {
                unit.maxArmor = 1;
                unit.currentArmor = 1;
            }
        }


        if (damageMod != 0)
        {
            foreach (AttackAbility a in unitCopy.GetComponents<AttackAbility>())
            {
                a.AttackDamage += (int) (Mathf.Sign(damageMod) * Mathf.Ceil(a.AttackDamage * Mathf.Abs(damageMod)));
            }
        }

        // The enrage modifiers are applied after the portal modifiers, so they compound. For
        // example, 10 armor with healthMod 0.25 becomes 13, and an enrage modifier of 0.5 then
        // adds ceil(6.5) = 7, giving 20.
        if (unitEnraged)
        {
            unit.GetComponent<EnrageBase>().enraged = true;
            float healthMod = unit.GetComponent<EnrageBase>().getHealthMod();
            unit.maxArmor += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.maxArmor * Mathf.Abs(healthMod)));
            unit.currentArmor += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.currentArmor * Mathf.Abs(healthMod)));

            unit.maxShield += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.maxShield * Mathf.Abs(healthMod)));
            unit.currentShield += (int) (Mathf.Sign(healthMod) * Mathf.Ceil(unit.currentShield * Mathf.Abs(healthMod)));

            float damageMod = unit.GetComponent<EnrageBase>().getDamageMod();
            foreach (AttackAbility a in unitCopy.GetComponents<AttackAbility>())
            {
                a.AttackDamage += (int) (Mathf.Sign(damageMod) * Mathf.Ceil(a.AttackDamage * Mathf.Abs(damageMod)));
            }
        }


        unitCopy.transform.parent = cellGridManager.unitRoot.transform;
        // The unit's cell is set before AddUnit registers it on the same cell.
        unit.Cell = cell;
        if(!initialCombatWave)
        {
            unit.justSpawned = true;
        }
        // When any modifier lets enemies attack after spawning, disabledThisTurn keeps the
        // prefab's value instead of disabledOnSpawn.
        if (!getDisabledAfterSpawnModifier())
        {
            unit.disabledThisTurn = disabledOnSpawn;
        }
        


        // The sprite fades in from alpha 0 over one second, starting after a 0.7-second delay.
        iTween.FadeFrom(unit.unitSprite, iTween.Hash("alpha", 0f, "time", 1f, "delay", 0.7f));
        var aggroFromSpawn = unitCopy.GetComponent<AggroPreSelected>();
        // The target is passed on only when the new unit has an AggroPreSelected component and the
        // portal has a preselected target.
        if (aggroFromSpawn != null && preselectedTarget != null)
        {
            aggroFromSpawn.preselectedTarget = preselectedTarget;
        }

        cellGridManager.AddUnit(unitCopy.transform, cell, null);
    }




    // Update is called once per frame
    void Update()
    {
    }

    public void endEffect()
    {
    }

    /// <summary>
    /// The portal is reported as not destroyable by effect removal, and it does not block other
    /// effects on its cell.
    /// </summary>
    public bool destroyableEffect()
    {
        return false;
    }


    public bool preventAddingEffects()
    {
        return false;
    }

    /// <summary>
    /// Shows the current blocking damage, so after one hit the text reads 4.
    /// </summary>
    public string getSpecialText()
    {
        return "<style=damage>" + damageToBlocking.ToString() + "</style><sprite name=\"damageIcon\">";
    }

    /// <summary>
    /// A forced removal deactivates the portal object rather than destroying it.
    /// </summary>
    public void forceDestroy()
    {
        gameObject.SetActive(false);
    }

    public string getKeywordID()
    {
        return "portal";
    }
}
