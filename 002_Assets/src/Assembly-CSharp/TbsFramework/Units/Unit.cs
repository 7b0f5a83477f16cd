using System;
using System.Collections.Generic;
using DG.Tweening;
using Febucci.UI.Core;
using TbsFramework.Cells;
using TbsFramework.Grid;
using UnityEngine;
using Random = System.Random;

namespace TbsFramework.Units
{
    public class MovementEventArgs : EventArgs
    {
        public Cell OriginCell;
        public Cell DestinationCell;
        public List<Cell> Path;
        public Unit Unit;

        public MovementEventArgs(Cell sourceCell, Cell destinationCell, List<Cell> path, Unit unit)
        {
            OriginCell = sourceCell;
            DestinationCell = destinationCell;
            Path = path;
            Unit = unit;
        }
    }

    public class AttackEventArgs : EventArgs
    {
        public Unit Attacker;
        public Unit Defender;
        public AttackType AttackType;
        public int Damage;
        public Transform DefenderUnitTransform;

        public AttackEventArgs(Unit attacker, Unit defender, int damage, AttackType attackType = AttackType.OTHER, Transform defenderUnitTransform = null)
        {
            Attacker = attacker;
            Defender = defender;
            AttackType = attackType;
            Damage = damage;
            DefenderUnitTransform = defenderUnitTransform;
        }
    }

    public class FiredEventArgs : EventArgs
    {
        public Unit Attacker;
        public Unit Defender;
        public AttackType AttackType;
        public Card Card;

        public FiredEventArgs(Unit attacker, Unit defender, AttackType attackType, Card card = null)
        {
            Attacker = attacker;
            Defender = defender;
            AttackType = attackType;
            Card = card;
        }
    }

    public class UnitCreatedEventArgs : EventArgs
    {
        public Transform unit;

        public UnitCreatedEventArgs(Transform unit)
        {
            this.unit = unit;
        }
    }

    public class UnitDestroyedEventArgs : EventArgs
    {
        public string unitName;
        public Unit unit;

        public UnitDestroyedEventArgs(Unit unit)
        {
            this.unit = unit;
            this.unitName = unit.name;
        }
    }

    public class AttackStats
    {
        public readonly int ShieldDamage;
        public readonly int ArmorDamage;
        public readonly int TotalDamage;

        public AttackStats(int shieldDamage, int armorDamage)
        {
            ShieldDamage = shieldDamage;
            ArmorDamage = armorDamage;
            TotalDamage = shieldDamage + armorDamage;
        }
    }

    public class DefenseStats
    {
        public readonly int ShieldGain;
        public readonly int ArmorGain;

        public DefenseStats(int shieldGain, int armorGain)
        {
            ShieldGain = shieldGain;
            ArmorGain = armorGain;
        }
    }

    public class ShieldReplenishedArgs : EventArgs
    {
        public int PreviousShieldVal;
        public int ShieldVal;

        public ShieldReplenishedArgs(int shieldVal, int previousShieldVal)
        {
            ShieldVal = shieldVal;
            PreviousShieldVal = previousShieldVal;
        }
    }
}
