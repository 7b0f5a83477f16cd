/*
 * Resolves player-facing text from Unity Localization string tables and builds a few plain and
 * rich-text strings. Each lookup method creates a LocalizedString for a table and key, and may
 * attach one dictionary of named SmartFormat arguments. It then resolves the string synchronously
 * with GetLocalizedString against the currently selected locale. When that locale is a
 * PseudoLocale, the resolved text is also run through GetPseudoString, so pseudo-localization
 * testing covers the table lookups. Some methods read shared values from the global
 * persistent-variables group and pass their localized text in as plain arguments. No state is
 * kept, so the methods can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Pseudo;
using UnityEngine.Localization.SmartFormat.Extensions;
/// <summary>
/// Holds only static methods, so callers use it without creating an instance.
/// </summary>
public class LocalHelper
{
    /// <summary>
    /// Resolves a key from the UILocal table; the next three methods differ from this one only in
    /// the table name.
    /// </summary>
    public static string GetValueForKeyInUI(string key)
    {
        LocalizedString localString = new LocalizedString("UILocal", key);
        // The as-cast yields null for an ordinary Locale, so the pseudo branch runs only when the
        // selected locale is a PseudoLocale.
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            // GetPseudoString works on text that is already resolved, so the pseudo changes apply
            // after any placeholder substitution.
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Same lookup as above, against the Keywords_name_local table.
    /// </summary>
    public static string GetValueForKeyInKeyword(string key)
    {
        LocalizedString localString = new LocalizedString("Keywords_name_local", key);
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Same lookup as above, against the enemy_name_local table.
    /// </summary>
    public static string GetValueForKeyInEnemy(string key)
    {
        LocalizedString localString = new LocalizedString("enemy_name_local", key);
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Same lookup as above, against the sector_local table.
    /// </summary>
    public static string GetValueForKeyInSector(string key)
    {
        LocalizedString localString = new LocalizedString("sector_local", key);
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// General form of the lookups above, with the table given by the caller; the parameters are
    /// key first, then table, which is the reverse of the LocalizedString constructor.
    /// </summary>
    public static string GetLocalizedTextInTable(string key, string table)
    {
        LocalizedString localString = new LocalizedString(table, key);
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Builds the realityhint text from battle_local, inserting the localized reality-anchor name
    /// and the repair amount.
    /// </summary>
    public static string GetRealityAnchorText(int repairValue)
    {
        LocalizedString localString = new LocalizedString("battle_local", "realityhint");
        // Reads the realityAnchor entry of the global persistent-variables group; if that entry is
        // not a LocalizedString, the cast gives null, no arguments are attached, and the hint is
        // formatted without them.
        LocalizedString realityAnchorString = UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.SmartFormatter.GetSourceExtension<PersistentVariablesSource>()["global"]["realityAnchor"] as LocalizedString;
        if (realityAnchorString != null) {
            // Supplies the anchor name, already resolved for the current locale, under the key
            // global.realityAnchor, and supplies the repair amount as text under value; for
            // example, 5 becomes "5".
            Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
            {
                { "global.realityAnchor", realityAnchorString.GetLocalizedString() },
                { "value", repairValue.ToString() }
            };
            // Arguments holds a single object, this dictionary, so the table entry refers to its
            // keys by name.
            localString.Arguments = new object[] { argumentDictionary };
        }
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Builds the UILocal new_character_unlocked notice, passing the character's display name as
    /// proximaName.
    /// </summary>
    public static string GetNewCharacterUnlocked(PlayerManager.CharacterType characterType)
    {
        LocalizedString localString = new LocalizedString("UILocal", "new_character_unlocked");
        // Stays empty for any CharacterType other than the four checked below, so the notice is
        // then formatted with an empty name.
        string characterName = "";
        // For example, Silo looks up silo_name in character_selection_local. The checks are
        // separate ifs, but a given value matches at most one of them.
        if (characterType == PlayerManager.CharacterType.Silo) { characterName = GetLocalizedTextInTable("silo_name", "character_selection_local"); }
        if (characterType == PlayerManager.CharacterType.Bound) { characterName = GetLocalizedTextInTable("bound_name", "character_selection_local"); }
        if (characterType == PlayerManager.CharacterType.Severed) { characterName = GetLocalizedTextInTable("severed_name", "character_selection_local"); }
        if (characterType == PlayerManager.CharacterType.Echo) { characterName = GetLocalizedTextInTable("echo_name", "character_selection_local"); }

        Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
        {
            { "proximaName", characterName }
        };
        localString.Arguments = new object[] { argumentDictionary };
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Joins two counts with a slash, so 3 and 10 give "3/10"; this text is not localized.
    /// </summary>
    public static string GetHandSize(int current, int max)
    {
        return current.ToString() + "/" + max.ToString();
    }

    /// <summary>
    /// Wraps text in a style tag: wrap("hi", "bold") gives &lt;style=bold&gt;hi&lt;/style&gt;. The
    /// style name is inserted without quotes.
    /// </summary>
    public static string wrap(string text, string style)
    {
        return "<style=" + style + ">" + text + "</style>";
    }

    /// <summary>
    /// wrapSprite("coin") gives &lt;sprite name="coin"&gt;, with the name placed inside double
    /// quotes.
    /// </summary>
    public static string wrapSprite(string spriteName)
    {
        return "<sprite name=\"" + spriteName + "\">";
    }

    /// <summary>
    /// Builds the arena_bearer_detected notice with the given arena name as ArenaName.
    /// </summary>
    public static string GetArenaLocalizedTextDetected(string arenaName)
    {
        LocalizedString localString = new LocalizedString("UILocal", "arena_bearer_detected");
        Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
        {
            { "ArenaName", arenaName }
        };
        localString.Arguments = new object[] { argumentDictionary };
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// damageValue is already a string and is inserted exactly as given into toll_sacrifice_hp.
    /// </summary>
    public static string GetSacrificeLocalizedText(string damageValue)
    {
        LocalizedString localString = new LocalizedString("UILocal", "toll_sacrifice_hp");
        Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
        {
            { "damageValue", damageValue }
        };
        localString.Arguments = new object[] { argumentDictionary };
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Builds the toll_scam text with the credit cost and the damage.
    /// </summary>
    public static string GetScamLocalizedText(int creditValue, string damageValue)
    {
        LocalizedString localString = new LocalizedString("UILocal", "toll_scam");
        Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
        {
            { "creditValue", "-" + creditValue.ToString() },
            { "damageValue", damageValue }
        };
        localString.Arguments = new object[] { argumentDictionary };
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Builds a battle_local reward line from the caller's key, with the amount and the localized
    /// credits and dice words as arguments.
    /// </summary>
    public static string GetRewardLocalizedText(int value, string reward_key)
    {
        LocalizedString localString = new LocalizedString("battle_local", reward_key);
        var sourceExtension = UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.SmartFormatter.GetSourceExtension<PersistentVariablesSource>();
        LocalizedString creditsString = sourceExtension["global"]["credits"] as LocalizedString;
        LocalizedString diceString = sourceExtension["global"]["dice"] as LocalizedString;

        // Both globals must be LocalizedStrings. If either one is not, no arguments are attached
        // at all, and value is dropped too.
        if (creditsString != null && diceString != null) {
            Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
            {
                { "value", value.ToString() },
                { "global.credits", creditsString.GetLocalizedString() },
                { "global.dice", diceString.GetLocalizedString() }
            };
            localString.Arguments = new object[] { argumentDictionary };
        }

        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// Formats the battle_local actnum entry with the act number as text, so 2 becomes "2".
    /// </summary>
    public static string GetActLocalizedText(int actNum)
    {
        LocalizedString localString = new LocalizedString("battle_local", "actnum");
        Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
        {
            { "actnum", actNum.ToString() }
        };
        localString.Arguments = new object[] { argumentDictionary };
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }

    /// <summary>
    /// The number is appended after ": " outside the table entry, so the pseudo step never changes
    /// it; for num 3 the result ends in ": 3".
    /// </summary>
    public static string GetDepthLocalizedText(int num)
    {
        LocalizedString localString = new LocalizedString("UILocal", "depth");
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString()) + ": " + num.ToString();
        }
        return localString.GetLocalizedString() + ": " + num.ToString();
    }

    /// <summary>
    /// Same as the detected notice, but uses the arena_bearer_spawned entry.
    /// </summary>
    public static string GetArenaLocalizedTextSpawned(string arenaName)
    {
        LocalizedString localString = new LocalizedString("UILocal", "arena_bearer_spawned");
        Dictionary<string, string> argumentDictionary = new Dictionary<string, string>
            {
                { "ArenaName", arenaName }
            };
        localString.Arguments = new object[] { argumentDictionary };
        PseudoLocale isPseudoLocale = UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale as PseudoLocale;
        if (isPseudoLocale != null) {
            return isPseudoLocale.GetPseudoString(localString.GetLocalizedString());
        }
        return localString.GetLocalizedString();
    }
}
