using TbsFramework.Units;

// The modifiers that artifacts, status effects, battle mods, difficulty mods and cards implement.
// ReferenceManager.subscribeInterface collects the active ones; the game sums or checks what they return.

public interface CardDamageModifierInterface
{
    int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card = null);
}

public interface CardMultiplierInterface
{
    int damageModifier(int damage, Unit actorUnit, Unit targetUnit, Card card);
}

public interface CardShieldModifierInterface
{
    int shieldGainModifier(int shieldGain, Unit actorUnit, Unit targetUnit, Card card);
}

public interface CardRangeModifierInterface
{
    int rangeModifierInterface(int range, Unit actorUnit, Unit targetUnit, Card card);
}

public interface CardHeatModifierOverrideInterface
{
    int heatCost(Card card);
}

public interface CardDepleteModifier
{
    bool ShouldDeplete(CardPlayedArgs cardPlayedArgs);
}

public interface DefenseModifierInterface
{
    int defenseModifier(int damage, Unit actorUnit, Unit targetUnit, AttackType attackType);
}

public interface ArmorDamageModifierInterface
{
    int damageModifier(int damage, Unit actorUnit, Unit targetUnit);
}

public interface UnitHeatModifierInterface
{
    int heatGain(int heat, int gain, Unit unit);

    int heatLoss(int heat, int heatLoss, Unit unit);

    int heatCoolDown(int heat, int heatLoss, Unit unit);
}

public interface UnitCooldownModifierOverrideInterface
{
    int cooldownValue(Unit unit);
}

public interface UnitCanMoveAfterAttackInterface
{
    bool unitCanMove(Unit unit);
}

public interface UnitMovementModifierInterface
{
    float movementPointsModifier(float movementPoints, Unit actorUnit);
}

public interface MaxShieldResetInterface
{
    bool disableShieldReset(Unit unit);
}

public interface TurretModifierInterface
{
    int modifier(Turret turret);
}

public interface PlayerEnergyModifierInterface
{
    int playerEnergyModifier(int energyGain);
}

public interface PlayerNumberOfCardDrawInterface
{
    int numberOfCardsToDraw(int numCardsToDraw);
}

public interface DrawCardNameInterface
{
    string drawCard();
}

public interface DiscardHandEachTurnInterface
{
    bool discardHandAtEndOfTurnMod();
}

public interface DisablePortalDamageInterface
{
    bool disablePortalDamageMod();
}

// battle mods that show the enemies about to spawn
public interface ShowSpawningEnemies
{
    bool shouldShowSpawningEnemies();
}

// battle mods that put asteroids in every encounter
public interface ForceAsteroids
{
    bool ShouldAsteroidsShow();
}

public interface EnemiesAttackAfterSpawnInterface
{
    bool attackAfterSpawn();
}

public interface EnemyWaveModifierInterface
{
    int extraWave();
}

public interface EnemyHealthModifierInterface
{
    float healthModifier();
}

public interface EnemyDamageModifierInterface
{
    float damageModifier();
}

public interface ShardModifierInterface
{
    int shardModifier();
}

public interface RepairCostModifier
{
    int repairCostModifier(int price);
}

public interface CreditAdditionModifier
{
    int creditModifier(int credit);

    bool canAddCredit(int credit);
}

public interface ShipUpgradeModifier
{
    int shipUpgradeModifier(int cost);
}

public interface CardRemovalModifier
{
    int cardRemovalModifier(int cost);

    bool setCardRemovalToZero();
}

public interface CardUpgradeModifier
{
    int cardUpgradeModifier(int cost);

    bool setCardUpgradeToZero();
}

// battle mods that decide whether the card store offers its services (removal, upgrade)
public interface CardServicesOffering
{
    bool CardServicesOfferingAllowed();
}

// battle mods that decide whether the stores may give discounts
public interface DiscountsAvailability
{
    bool discountsAllowed();
}

public interface BattleModAddedModifier
{
    bool canAddBattleMod(BattleModifierBase mod);
}

public interface CellEffectInterface
{
    string getKeywordID();

    string getSpecialText();

    void forceDestroy();
}

public interface Destroyable
{
    bool NoTimeToDie(Unit impactedUnit, bool forced = false);
}

// what deals the damage (a card, a turret): told of the shield and armor damage done, it returns the damage left
public interface DamageInterface
{
    int postShieldDamage(Unit unit, int shieldDamage, int originalDamage, int remainingDamage);

    int postArmorDamage(Unit unit, int armorDamage, int originalDamage, int remainingDamage);
}

// artifacts that are used up
public interface Consumable
{
}

// abilities that let their damage through shields
public interface DisableShieldDefenseInterface
{
    bool shieldDisabled(int shieldDamage, Unit actorUnit, Unit targetUnit);
}
