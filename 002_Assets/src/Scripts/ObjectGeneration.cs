/*
 * Finds the one object in a list whose component T reports the given internal ID. It logs a
 * warning and returns null when no object matches or several do.
 */
using System.Collections.Generic;
using System.Linq;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine;

public class ObjectGeneration
{
    public static GameObject findInList<T>(List<GameObject> gameObjects, string objectName) where T : InternalName
    {
        CLogger logger = CLogManager.Instance.GetLogger("ObjectGeneration");
        var items = gameObjects.Where(item => item.GetComponent<T>().getInternalID() == objectName).ToList();
        if (items.Count() > 1)
        {
            logger.Warn($"internal ID matched more than instance {objectName}");
        }
        else if (items.Count() == 0)
        {
            logger.Warn($"internal ID matched no instances {objectName}");
        }
        else
        {
            return items[0];
        }
        // Reached only when zero or more than one object matched.
        return null;
    }
}
