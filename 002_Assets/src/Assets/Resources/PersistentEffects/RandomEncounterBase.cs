using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

// One random encounter: a conversation of the dialogue database (its title is the encounter's name),
// whose Lua calls reach the RandomEncounterManager. The manager picks one through its probability list.
public class RandomEncounterBase : MonoBehaviour
{
    public string encounterName;
    public RandomEncounterManager.REType encounterType;
    public List<string> keywords = new List<string>();
    public RandomEncounterManager randomEncounterManager;

    /// <summary>
    /// Registered with ReferenceManager only while enabled.
    /// </summary>
    public void OnEnable()
    {
        ReferenceManager.instance.subscribeInterface(gameObject);
    }

    public void OnDisable()
    {
        ReferenceManager.instance.unSubscribeInterface(gameObject);
    }

    public virtual string getEncounterName()
    {
        return encounterName;
    }

    // not offered again while it is one of the last encounters seen
    public virtual bool isActive()
    {
        // Falls back to a scene search when no manager is assigned. Without a manager or a
        // lastEncounters list, the encounter counts as active.
        RandomEncounterManager manager = randomEncounterManager != null ? randomEncounterManager : FindObjectOfType<RandomEncounterManager>();
        if (manager != null && manager.lastEncounters != null && manager.lastEncounters.Contains(getEncounterName()))
        {
            return false;
        }
        return true;
    }

    public virtual void play()
    {
        // Needs a conversation whose title equals getEncounterName().
        DialogueManager.StartConversation(getEncounterName(), transform);
    }
}
