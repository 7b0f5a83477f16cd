/*
 * Builds a tooltip panel that lists every keyword mentioned in a text, then the keywords those
 * keywords' own descriptions mention, then a set of fixed entries. Keywords and KeywordsObjects
 * are kept in step: each shown keyword has one instantiated entry, and both lists are emptied
 * together. Finding keywords in text goes through the shared keywords manager, which is fetched in
 * Start, or lazily if a method runs first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KeywordsUIManager : MonoBehaviour
{
    /// <summary>
    /// Lists the keywords currently shown, in display order, parallel to KeywordsObjects.
    /// </summary>
    public List<Keyword> Keywords = new List<Keyword>();

    public List<Keyword> FixedKeywords = new List<Keyword>();

    public GameObject keywordUIPrefab;
    public GameObject keywordCardRefPrefab;
    public GameObject statusUIPrefab;
    public GameObject effectUIPrefab;
    public GameObject descriptionUIPrefab;
    public GameObject cellUIPrefab;
    public bool ghostBackgroundMode = true;

    public GameObject keywordsPanel;

    public KeywordsManager _keywordsManager;
    public List<GameObject> KeywordsObjects;

    // Start is called before the first frame update
    void Start()
    {
        _keywordsManager = ReferenceManager.instance.keywordManager;
    }

    /// <summary>
    /// Returns the keywords reachable from rootKeyword's localized description, depth-first and
    /// without repeats, then all FixedKeywords. The root appears only if a nested description
    /// mentions it again, and fixed entries are appended even if already present.
    /// </summary>
    public List<Keyword> GetNestedKeywords(Keyword rootKeyword)
    {
        var keywordDescription = LocalHelper.GetLocalizedTextInTable(rootKeyword.keyword, "keywords_local");;
        List<Keyword> parsedKeywords = new List<Keyword>();

        if (_keywordsManager == null)
        {
            _keywordsManager = ReferenceManager.instance.keywordManager; 
        }
        var nestedKeywords = _keywordsManager.getKeywordsFromString(keywordDescription);

        foreach (var nestedKeyword in nestedKeywords)
        {
            parseKeyword(nestedKeyword, parsedKeywords);
            
        }

        foreach (var fixedKeyword in FixedKeywords)
        {
            parsedKeywords.Add(fixedKeyword);
        }
        
        return parsedKeywords;
    }

    /// <summary>
    /// Adds k, and recursively every keyword found in its description, skipping any already in the
    /// list. That check stops cycles: if A mentions B and B mentions A, the list gets A, then B,
    /// then recursion returns.
    /// </summary>
    private void parseKeyword(Keyword k, List<Keyword> keywords)
    {
        var localDescription = LocalHelper.GetLocalizedTextInTable(k.keyword, "keywords_local");;
        var nestedKeywords = _keywordsManager.getKeywordsFromString(localDescription);

        if (keywords.Contains(k))
        {
            return;
        }
        else
        {
            keywords.Add(k);
        }

        if (nestedKeywords.Count > 0)
        {
            foreach (var nestedKeyword in nestedKeywords)
            {
                parseKeyword(nestedKeyword, keywords);
            }
        }
        return;
    }
    
    public void addKeyword(Keyword k)
    {
        if (Keywords.Contains(k))
        {
            return;
        }

        // Also rejects a different Keyword object that has the same keyword name.
        if (Keywords.Where(x => x.keyword == k.keyword).ToList().Count > 0)
        {
            return;
        }
        GameObject prefab = null;
        // The entry prefab depends on the keyword type; a type not listed here leaves prefab null.
        switch (k.KeywordType)
        {
            case KeywordType.Description:
                prefab = descriptionUIPrefab;
                break;
            case KeywordType.Effect:
                prefab = effectUIPrefab;
                break;
            case KeywordType.Status:
                prefab = statusUIPrefab;
                break;
            case KeywordType.Regular:
                prefab = keywordUIPrefab;
                break;
            case KeywordType.Cell:
                prefab = cellUIPrefab;
                break;
        }
        var keywordUIObject = Instantiate(prefab, new Vector3(), Quaternion.identity);
        keywordUIObject.transform.SetParent(keywordsPanel.transform);
        keywordUIObject.transform.localScale = new Vector3(1f, 1f, 1f);
        keywordUIObject.transform.position.WithZ(13.17f);

        keywordUIObject.GetComponent<KeywordUI>().SetUI(k, ghostBackgroundMode);
        Keywords.Add(k);
        KeywordsObjects.Add(keywordUIObject);
    }

    public void clearKeywords()
    {
        foreach(GameObject g in KeywordsObjects)
        {
            Destroy(g);
        }
        Keywords.Clear();
        KeywordsObjects.Clear();
    }

    /// <summary>
    /// Rebuilds the panel from a text. Keywords found in the text are shown first, then their
    /// nested keywords, then FixedKeywords. For example, a text naming A and C, where A's
    /// description mentions B, shows A, C, B: parsedKeywords ends as A, B, C, and addKeyword skips
    /// A and C.
    /// </summary>
    public void addKeywords(string keyword)
    {
        Keywords = new List<Keyword>();
        foreach(GameObject g in KeywordsObjects)
        {
            Destroy(g);
        }
        KeywordsObjects.Clear();

        // Any exception ends the rebuild here and is swallowed, leaving on screen the entries
        // already added.
        try
        {
            List<Keyword> parsedKeywords = new List<Keyword>();

            if (_keywordsManager == null)
            {
                _keywordsManager = ReferenceManager.instance.keywordManager; 
            }
            foreach (Keyword keywordFound in _keywordsManager.getKeywordsFromString(keyword))
            {
                if (Keywords.Contains(keywordFound))
                {
                    continue;
                }
                addKeyword(keywordFound);
                parseKeyword(keywordFound, parsedKeywords);
            }

            foreach (var k in parsedKeywords)
            {
                addKeyword(k);
            }

            foreach (Keyword keywordFound in FixedKeywords)
            {
                if (Keywords.Contains(keywordFound))
                {
                    continue;
                }
                // Card references use the card prefab and SetCardUI. Other fixed keywords always
                // use the regular prefab whatever their type, and bypass addKeyword's name check.
                if (keywordFound.isCardReference)
                {
                    var keywordUIObject = Instantiate(keywordCardRefPrefab, new Vector3(), Quaternion.identity);
                    keywordUIObject.transform.SetParent(keywordsPanel.transform);
                    keywordUIObject.transform.localScale = new Vector3(1f, 1f, 1f);

                    Keywords.Add(keywordFound);
                    KeywordsObjects.Add(keywordUIObject);
                    keywordUIObject.GetComponent<KeywordUI>().SetCardUI(keywordFound, ghostBackgroundMode);
                }
                else
                {
                    var keywordUIObject = Instantiate(keywordUIPrefab, new Vector3(), Quaternion.identity);
                    keywordUIObject.transform.SetParent(keywordsPanel.transform);
                    keywordUIObject.transform.localScale = new Vector3(1f, 1f, 1f);

                    Keywords.Add(keywordFound);
                    KeywordsObjects.Add(keywordUIObject);
                    keywordUIObject.GetComponent<KeywordUI>().SetUI(keywordFound, ghostBackgroundMode);
                
                }
            }
    
    
        }
        catch (System.Exception)
        {
        }
    
    }

    public bool Contains(string searchKeyword)
    {
        // Matches keyword names case-insensitively by lowercasing both sides.
        return Keywords.Any(keyword => searchKeyword.ToLower().Equals(keyword.keyword.ToLower()));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
