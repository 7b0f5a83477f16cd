/*
 * Attaches and removes named status-effect objects on units. OnEnable and OnDisable publish this
 * instance to ReferenceManager and clear it again. AddEffect finds a prefab by name in
 * unitEffectsPrefabs, instantiates it under the unit and records its UnitEffect in
 * unit.unitEffects. It does nothing if an effect with that internal name is already there.
 * RemoveEffect destroys every effect carrying the name.
 */
using System.Collections.Generic;
using System.Linq;
using TbsFramework.Units;
using UnityEngine;

public class UnitEffectsManager : MonoBehaviour
{
    public List<GameObject> unitEffectsPrefabs;

    /// <summary>
    /// These names are compared with UnitEffect.internalName using ==, so case matters; for
    /// example, "Stasis" and "sparestasis" differ in style.
    /// </summary>
    public static string Taunt = "taunt";
    public static string Channel = "channel";
    public static string Enrage = "enrage";
    public static string SpareStasis = "sparestasis";
    public static string Stasis = "Stasis";
    public static string Stealth = "Stealth";
    public static string Immune = "immune";
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnEnable() {
        ReferenceManager.instance.effectsManager = this;
    }
    
    public void OnDisable() {
        ReferenceManager.instance.effectsManager = null;
    }

    public void AddEffect(Unit unit, string statusName)
    {
        if (unit == null)
        {
            return;
        }

        var status = unit.unitEffects.Where(x => x.internalName == statusName).ToList();
        if (status.Count > 0)
        {
            return;

        }

        var statusPrefab = ObjectGeneration.findInList<UnitEffect>(unitEffectsPrefabs, statusName);
        // The prefab is deactivated before cloning, so the clone starts inactive and is switched
        // on only once it is parented to the unit.
        statusPrefab.SetActive(false);
        GameObject go = Instantiate(statusPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        if (unit != null)
        {
            go.transform.SetParent(unit.transform);
        }
        go.SetActive(true);
        unit.unitEffects.Add(go.GetComponent<UnitEffect>());
    }

    public void RemoveEffect(Unit unit, string statusName)
    {
        if (unit == null)
        {
            return;
        }

        // Matches are copied to a list first so that unit.unitEffects can be modified inside the
        // loop.
        var effects = unit.unitEffects.Where(x => x.internalName == statusName).ToList();
        foreach (var effect in effects)
        {
            unit.unitEffects.Remove(effect);
            Destroy(effect.gameObject);
        }
    }
}
