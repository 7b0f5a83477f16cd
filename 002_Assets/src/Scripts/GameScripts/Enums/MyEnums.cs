/*
 * Declares two nested hitpoint-type enums; their member orders differ, so the integer values don't
 * match.
 */
using UnityEngine;

public class AllEnums
{
    public enum HitpointTypes
    {
        Armor,
        Shield,
        Heat
    }
}

public class MyEnums
{
    public enum HitpointTypes
    {
        Shield,
        Armor
    }
}
