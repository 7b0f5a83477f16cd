/*
 * Builds a faction lookup in Awake from the inspector list of FactionInfo entries. Each entry
 * holds a faction's sprite, animated icon, description and name. Every getter reads that
 * dictionary through getFactionInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// Each faction should have their own icon /card backs
/// 
///  A "look up table" which tells you which image is associated with a faction.
/// </summary>
public class FactionIcons : MonoBehaviour
{
    /// <summary>
    /// Serializable lets Unity show and save the struct inside the inspector list.
    /// </summary>
    [Serializable]
    public struct FactionInfo
    {
        public Card.CardFaction faction;
        public Sprite sprite;
        public RuntimeAnimatorController animatedIcon;
        public string description;
        public string name;
    }

    Dictionary<Card.CardFaction, FactionInfo> factionDict = new Dictionary<Card.CardFaction, FactionInfo>();

    public List<FactionInfo> factionInfos;

    private void Awake()
    {
        foreach (var item in factionInfos)
        {
            // Indexer assignment means a later entry for the same faction silently replaces an
            // earlier one.
            factionDict[item.faction] = item;
        }
    }

    public FactionInfo getFactionInfo(Card.CardFaction faction)
    {
        // The dictionary indexer throws KeyNotFoundException for a faction with no list entry, and
        // also for any call made before Awake has filled it.
        return factionDict[faction];
    }

    public Sprite getFactionIcon(Card.CardFaction faction)
    {
        return getFactionInfo(faction).sprite;
    }

    public RuntimeAnimatorController getFactionIconAnimation(Card.CardFaction faction)
    {
        return getFactionInfo(faction).animatedIcon;
    }

    public string getFactionDescr(Card.CardFaction faction)
    {
        return getFactionInfo(faction).description;
    }

    public string getFactionName(Card.CardFaction faction)
    {
        return getFactionInfo(faction).name;
    }
}
