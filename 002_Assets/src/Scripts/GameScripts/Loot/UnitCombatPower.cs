/*
 * Holds a combat power value set on the component and returns it unchanged.
 */
using UnityEngine;

public class UnitCombatPower : MonoBehaviour
{
    public float power;

    public float getUnitPower()
    {
        return power;
    }
}
