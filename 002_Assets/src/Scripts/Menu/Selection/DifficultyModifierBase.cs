using GalvoLia.CLog.Core;
using UnityEngine;

// DOC
// A difficulty mod chosen before the run (DifficultyModManager keeps them for the whole run).
// While enabled, its modifier interfaces (EnemyHealthModifierInterface, ...) are subscribed in the ReferenceManager.
public class DifficultyModifierBase : MonoBehaviour, InternalName
{
    public DifficultyModDetails details;
    public DifficultyModSlot difficultyModSlot;
    protected CLogger logger;

    public virtual void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        logger.Info("Difficulty mod active: " + getInternalID());
    }

    public void OnEnable()
    {
        ReferenceManager.instance.subscribeInterface(gameObject);
    }

    public void OnDisable()
    {
        ReferenceManager.instance.unSubscribeInterface(gameObject);
    }

    public string getInternalID()
    {
        return details.internalName.ToLower();
    }
}
