using System.Collections.Generic;
using UnityEngine;

public class UnlockHelper
{
    /// <summary>
    /// Returns only prefabs that are newly unlocked at this level, and an empty list when there are
    /// none. The caller's alreadyUnlockedPrefabs gets the same prefabs added to it.
    /// </summary>
    public static List<GameObject> GetUnlockedForAccountLevel(int level, List<GameObject> totalPrefabs, List<GameObject> alreadyUnlockedPrefabs)
    {
        // consistent return types
        List<GameObject> returnedPrefabs = new List<GameObject>();

        // keep track of newly unlocked things
        List <GameObject> nowUnlockedPrefabs = new List<GameObject>();

        foreach (GameObject currentPrefab in totalPrefabs)
        {
            // Every prefab must carry an Unlock component.
            Unlock prefabUnlock = currentPrefab.GetComponent<Unlock>();

            //check to see if it is default unlocked or is now unlocked and it wasn't previously unlocked
            Unlock.UnlockArgs args = new Unlock.UnlockArgs(true, level);
            // Only the earlier list is checked, so a prefab listed twice in totalPrefabs is
            // returned twice.
            if (prefabUnlock.IsUnlocked(args) && !alreadyUnlockedPrefabs.Contains(currentPrefab))
            {
                //now unlocked add it to the list to add
                nowUnlockedPrefabs.Add(currentPrefab);
            }
        }

        //remember them as already unlocked
        alreadyUnlockedPrefabs.AddRange(nowUnlockedPrefabs);

        //finally add these prefabs to the return list
        returnedPrefabs.AddRange(nowUnlockedPrefabs);

        return returnedPrefabs;
    }

    /// <summary>
    /// Works like the account level version, but passes the faction name to the unlock check and
    /// also updates the caller's list.
    /// </summary>
    public static List<GameObject> GetUnlockedForFactionLevel(int factionLevel, Card.CardFaction faction, List<GameObject> totalPrefabs, List<GameObject> alreadyUnlockedPrefabs)
    {
        
        // consistent return types
        List<GameObject> returnedPrefabs = new List<GameObject>();

        // keep track of newly unlocked things
        List <GameObject> nowUnlockedPrefabs = new List<GameObject>();

        foreach (GameObject currentPrefab in totalPrefabs)
        {
            Unlock prefabUnlock = currentPrefab.GetComponent<Unlock>();

            //check to see if it is default unlocked or is now unlocked and it wasn't previously unlocked
            Unlock.UnlockArgs args = new Unlock.UnlockArgs(true, factionLevel, faction.ToString());
            VariableUnlock variableUnlock = prefabUnlock as VariableUnlock;
            // Only VariableUnlock components count here, so a prefab with a plain Unlock is never
            // returned even when it reports itself as unlocked.
            if (prefabUnlock.IsUnlocked(args) && !alreadyUnlockedPrefabs.Contains(currentPrefab) && variableUnlock != null)
            {
                //now unlocked add it to the list to add
                nowUnlockedPrefabs.Add(currentPrefab);
            }
        }

        //remember them as already unlocked
        alreadyUnlockedPrefabs.AddRange(nowUnlockedPrefabs);

        //finally add these prefabs to the return list
        returnedPrefabs.AddRange(nowUnlockedPrefabs);

        return returnedPrefabs;
    }




}
