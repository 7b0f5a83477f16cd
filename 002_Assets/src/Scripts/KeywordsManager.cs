/*
 * Builds a lowercase lookup from the serialized Keywords list when the scene starts, then uses it
 * to find which keywords a piece of rich text mentions and to swap keyword and card tags for
 * localized names. Start fills _keywordsDict and only then raises DataLoaded, so lookups made
 * before that event find nothing. The instance registers itself with ReferenceManager while
 * enabled, which is how other code reaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


[Serializable]
public class Keyword
{
    public string keyword;
    public string description;
    public Sprite sprite;
    public string replacement;
    public KeywordType KeywordType = KeywordType.Regular;
    public int stacks = -1;
    public bool overrideDescription;
    public bool isCardReference;
    public string specialText = "";
}

public class KeywordsManager : MonoBehaviour
{
    public EventHandler DataLoaded;
    public List<Keyword> Keywords = new();
    
    /// <summary>
    /// Keyed by replacement when one is set, otherwise by keyword, always lowercased; a later entry
    /// with the same key overwrites an earlier one.
    /// </summary>
    private readonly Dictionary<string,Keyword> _keywordsDict = new();

    void Start()
    {
        foreach(var keyword in Keywords)
        {
            if (keyword.replacement != "")
            {
               _keywordsDict[keyword.replacement.ToLower()] = keyword;
            }
            else
            {
                _keywordsDict[keyword.keyword.ToLower()] = keyword;
            }
            
        }

        DataLoaded?.Invoke(this,EventArgs.Empty);

    }

    public void OnEnable()
    {
        ReferenceManager.instance.keywordManager = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.keywordManager = null;
    }

    /// <summary>
    /// Collects each keyword at most once, in two passes: first literal replacement strings found
    /// in the text (matched case-sensitively), then &lt;style=k&gt; tags whose inner text matches a
    /// key case-insensitively.
    /// </summary>
    public List<Keyword> getKeywordsFromString(string text)
    {
        var returnVal = new List<Keyword>();
        var addedKeywords = new List<string>();

        // fix line breaks
        text = text.Replace("<BR>", " ");
        text = text.Replace("<br>", " ");

        foreach (var keywordInList in _keywordsDict)
        {
            if (keywordInList.Value.replacement == "") {
                continue;
            }

            if (!text.Contains(keywordInList.Value.replacement)) {
                continue;
            }
            
            if (_keywordsDict.ContainsKey(keywordInList.Key))
            {
                if (!addedKeywords.Contains(keywordInList.Key)) {
                    addedKeywords.Add(keywordInList.Key);
                    returnVal.Add(keywordInList.Value);
                }
            }

            // Removing the matched replacement keeps the tag pass below from seeing it again, and
            // keeps later replacements from matching inside text already consumed.
            text = text.Replace(keywordInList.Value.replacement, "");
        }

        // The lazy group matches each tag on its own, e.g. "<style=k>Burn</style> and
        // <style=k>Shield</style>" yields "Burn" and "Shield", looked up as "burn" and "shield".
        var pattern = "<style=k>(.*?)<\\/style>";
        var m = Regex.Matches(text, pattern);
        foreach (Match match in m)
        {
            if (_keywordsDict.ContainsKey(match.Groups[1].Value.ToLower()) && !addedKeywords.Contains(match.Groups[1].Value.ToLower()))
            {
                addedKeywords.Add(match.Groups[1].Value.ToLower());
                returnVal.Add(_keywordsDict[match.Groups[1].Value.ToLower()]);
            }
        }
        
        return returnVal;
    }
    
    public string underlineCardsInString(string text)
    {
        var pattern = "<style=c>(.*?)<\\/style>";
        var m = Regex.Matches(text, pattern);
        foreach (Match match in m)
        {
             // Card names are looked up lowercased in the card table; an empty result leaves the
             // tag untouched, and Replace swaps every identical tag at once.
             var card = LocalHelper.GetLocalizedTextInTable(match.Groups[1].Value.ToLower(), "Card_name_local");
             if (!string.IsNullOrEmpty(card)) {
                text = text.Replace(match.Groups[0].Value, $"<style=c>{card}</style>");
             }
        }

        return text;
    }
    
    public string underlineKeywordsInString(string text)
    {
        var pattern = "<style=k>(.*?)<\\/style>";
        var m = Regex.Matches(text, pattern);
        foreach (Match match in m)
        {
            // Unlike the card lookup, the inner text is passed with its case unchanged; an empty
            // result keeps the tag as written.
            var keyword = LocalHelper.GetLocalizedTextInTable(match.Groups[1].Value, "Keywords_name_local");  // use original keywords
            if (!string.IsNullOrEmpty(keyword) ) {
                text = text.Replace(match.Groups[0].Value, $"<style=k>{keyword}</style>");
            }

        }
        
        // custom implementation of the bold card feature
        text = underlineCardsInString(text);
        
        return text;
    }
    
    /// <summary>
    /// Throws KeyNotFoundException for an unknown id; keys are stored lowercased, so id must
    /// already be lowercase to match.
    /// </summary>
    public Keyword getKeywordByID(string id)
    {
        return _keywordsDict[id];
    }
}
