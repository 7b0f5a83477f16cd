/*
 * Tracks how hard the current combat has gone for the player: damage to player 0's armor, lost
 * ships and stasis entries. It exposes checks on enemy power and on ship armor, and a per-wave
 * power budget that shrinks once a mercy condition holds. Start subscribes to the game manager and
 * to the destruction of the player ships present at that moment.
 */
using UnityEngine;
using TbsFramework.Units;

public class CombatDirector : MonoBehaviour
{
    //max power on field
    public float maxPowerOnBoard = 5f;
    //max power allowed in a wave
    public float maxPowerPerWave = 5f;
    public float mercyValue = 1f;
    public int mercy_DamageThreshold = 10;
    private float damageTakenThisCombat;

    public bool mercy_OnShipLost = true;
    private bool shipLostThisCombat;

    public bool mercy_OnShipStasis = true;
    private bool shipEnteredStasisThisCombat;

    public float mercy_OnShipArmorBelow = 0.2f;

    public float waveSizePowerInc = 0f;

    // Start is called before the first frame update
    void Start()
    {
        ReferenceManager.instance.gameManager.OnShipEnteredStasis += GameManagerOnOnShipEnteredStasis;
        ReferenceManager.instance.gameManager.ArmorAttacked += GameManagerOnArmorAttacked;
        foreach (var ship in ReferenceManager.instance.cellGrid.GetPlayerShipUnits())
        {
            ship.UnitDestroyed += SOnUnitDestroyed;
        }
    }

    private void SOnUnitDestroyed(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        // Unsubscribing from the destroyed ship means each ship reports its loss once.
        e.Defender.UnitDestroyed -= SOnUnitDestroyed;
        shipLostThisCombat = true;
    }

    private void GameManagerOnArmorAttacked(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        // Only damage to player 0's units counts toward mercy_DamageThreshold.
        if (e.Defender.PlayerNumber != 0)
        {
            return;
        }

        damageTakenThisCombat += e.Damage;
    }

    private void GameManagerOnOnShipEnteredStasis(object sender, System.EventArgs e)
    {
        shipEnteredStasisThisCombat = true;
    }
    
    /// <summary>
    /// Sums the combat power of the enemies on the board and of the portals that have not spawned
    /// yet, adding waveSizePowerInc per counted unit. Units without UnitCombatPower add nothing.
    /// For example, two enemies of power 2 with an increment of 0.5 give 5, which meets the default
    /// cap of 5 and returns true.
    /// </summary>
    public bool mercyCooldown()
    {
        float powerOnBoard = 0f;
        foreach (Unit enemy in ReferenceManager.instance.cellGrid.GetPlayerEnemyUnits())
        {
            var cp = enemy.GetComponent<UnitCombatPower>();
            if(cp == null)
                continue;
            powerOnBoard += cp.power;
            powerOnBoard += waveSizePowerInc;
        }
        foreach (SpawnEnemy spawner in ReferenceManager.instance.cellGrid.GetSpawnEnemyPortals())
        {
            if(spawner.spawned)
                continue;
            var cp = spawner.unitPrefab.GetComponent<UnitCombatPower>();
            if(cp == null)
                continue;
            powerOnBoard += cp.power;
            powerOnBoard += waveSizePowerInc;
        }
        
        if((powerOnBoard + 0f) >= maxPowerOnBoard)
        {
            Debug.Log("----MERCY CONDITION MET COOLDOWN");
            return true;
        }
        return false;
    }

    /// <summary>
    /// The budget drops by mercyValue once if any mercy condition or a bonus wave applies.
    /// Conditions don't stack, so the defaults give either 5 or 4.
    /// </summary>
    public float getMaxPowerPerWave(bool hasBonusWave = false)
    {
        float power = maxPowerPerWave;
        if ((damageTakenThisCombat > mercy_DamageThreshold || (mercy_OnShipLost && shipLostThisCombat) || (mercy_OnShipStasis && shipEnteredStasisThisCombat))
            || hasBonusWave)
        {
            Debug.Log("----MERCY CONDITION MET POWER REDUCTION");
            power -= mercyValue;
        }
        return power;
    }

    /// <summary>
    /// True as soon as any ship's current-to-max armor ratio is under mercy_OnShipArmorBelow.
    /// </summary>
    public bool isAnyShipBelowThres()
    {
        foreach(Unit ship in ReferenceManager.instance.cellGrid.GetPlayerShipUnits())
        {
            if(ship.currentArmor / ship.maxArmor < mercy_OnShipArmorBelow)
                return true;
        }
        return false;
    }

}
