/*
 * Fills a keyword tooltip panel for a unit, or for a bare hex, each time the panel is enabled.
 * Awake finds the unit on the grandparent object. OnEnable then picks a left, right or centre
 * layout from the cell's world position and clears old entries. It builds keywords from the unit's
 * effects, statuses and localized description, the hex's cell effects, the keywords nested under
 * those, and the manager's fixed keywords. Each source is filtered by its own exclusion list, and
 * the result is passed to KeywordsUIManager.addKeyword in list order.
 */
using System;
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.HOMMExample;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatusKeywordPanelController : MonoBehaviour
{
    /// <summary>
    /// Set from the grandparent in Awake and may stay null; OnEnable then shows only cell keywords,
    /// so cell must be assigned another way.
    /// </summary>
    public Unit unit;
    public Cell cell;
    public GameObject keywordUIPrefab;
    public GameObject keywordsPanel;
    /// <summary>
    /// Keyword IDs are lowercased before these lists are checked, so entries only match if they are
    /// written in lowercase.
    /// </summary>
    public List<string> keywordsToExcludeInStatus;
    public List<string> keywordsToExcludeInEffects;
    public List<string> keywordsToExcludeInDescription;

    private void Awake()
    {
        // Assumes the panel sits two levels below the unit's object; a grandparent with no Unit
        // leaves unit null.
        this.unit = this.transform.parent.transform.parent.gameObject.GetComponent<Unit>();
        if (this.unit != null)
        {
            this.cell = this.unit.Cell;
        }
    }

    public void setLayoutLeft()
    {
        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1080, 664.8f);

        GridLayoutGroup layout = this.GetComponent<GridLayoutGroup>();
        layout.startCorner = GridLayoutGroup.Corner.UpperRight;

        // Above 9.5 the grid is top-aligned; below 8.1 it is bottom-aligned and also fills from
        // the bottom corner, so rows stack upward; a cell at y 9.0 is middle-aligned.
        if (cell.transform.position.y > 9.5f)
        {
            layout.childAlignment = TextAnchor.UpperRight;
        }
        else if (cell.transform.position.y < 8.1f)
        {
            layout.childAlignment = TextAnchor.LowerRight;
            layout.startCorner = GridLayoutGroup.Corner.LowerRight;
        }
        else
        {
            layout.childAlignment = TextAnchor.MiddleRight;
        }

        layout.spacing = new Vector2(2, layout.spacing.y);
    }

    /// <summary>
    /// Same vertical rules as setLayoutLeft, but anchored further right and filling from the left;
    /// OnEnable uses it for cells left of x 2.6.
    /// </summary>
    public void setLayoutRight()
    {
        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(-829.8f, 664.8f);

        GridLayoutGroup layout = this.GetComponent<GridLayoutGroup>();
        layout.startCorner = GridLayoutGroup.Corner.UpperLeft;
        
        if (cell.transform.position.y > 9.5f)
        {
            layout.childAlignment = TextAnchor.UpperLeft;
        }
        else if (cell.transform.position.y < 8.1f)
        {
            layout.childAlignment = TextAnchor.LowerLeft;
            layout.startCorner = GridLayoutGroup.Corner.LowerLeft;
        }
        else
        {
            layout.childAlignment = TextAnchor.MiddleLeft;
        }

        layout.spacing = new Vector2(2, layout.spacing.y);
    }

    /// <summary>
    /// Left-filling like setLayoutRight, but with a horizontal spacing of 58.6 instead of 2.
    /// </summary>
    public void setLayoutCenter()
    {
        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(-983.1f, 664.8f);

        GridLayoutGroup layout = this.GetComponent<GridLayoutGroup>();
        layout.startCorner = GridLayoutGroup.Corner.UpperLeft;

        if (cell.transform.position.y > 9.5f)
        {
            layout.childAlignment = TextAnchor.UpperLeft;
        }
        else if (cell.transform.position.y < 8.1f)
        {
            layout.childAlignment = TextAnchor.LowerLeft;
            layout.startCorner = GridLayoutGroup.Corner.LowerLeft;
        }
        else
        {
            layout.childAlignment = TextAnchor.MiddleLeft;
        }

        layout.spacing = new Vector2(58.6f, layout.spacing.y);
    }

public void OnEnable()
    {
        if (this.unit != null)
        {
            this.cell = this.unit.Cell;
        }

        // A cell at x 1.5 opens the panel to the right, one at 6.0 to the left, and one at 4.0
        // gets the centred layout.
        if (this.cell.gameObject.transform.position.x < 2.6f)
        {
            this.setLayoutRight();
        }
        else if (this.cell.gameObject.transform.position.x > 5.4f)
        {
            this.setLayoutLeft();
        }
        else
        {
            this.setLayoutCenter();
        }

        BaseUnit baseUnit = null;

        if (this.unit != null)
        {
            // This cast requires the unit to be a BaseUnit and throws InvalidCastException
            // otherwise; the same holds at the description lookup below.
            baseUnit = (BaseUnit)this.unit;
        }

        // Removes the previous entries but keeps the unit's own description object, which is a
        // child of the same panel.
        foreach (Transform t in keywordsPanel.transform)
        {
            if (baseUnit == null || t.gameObject != baseUnit.unitDescription)
            {
                Destroy(t.gameObject);
            }
        }

        KeywordsUIManager ui = this.GetComponent<KeywordsUIManager>();
        ui.clearKeywords();
        // keywords holds effect, status and cell entries whose nested keywords are expanded later;
        // descKeywords is the ordered list sent to the UI.
        List<Keyword> keywords = new List<Keyword>();
        List<Keyword> descKeywords = new List<Keyword>();

        if (this.unit != null)
        {

            foreach (UnitEffect ue in this.unit.unitEffects)
            {
                UnitEffect realUE = ue.GetComponent<UnitEffect>();
                Keyword keyword = new Keyword();
                keyword.keyword = realUE.internalName;

                if (this.keywordsToExcludeInEffects.Contains(keyword.keyword.ToLower()))
                {
                    continue;
                }

                keyword.description = realUE.description;
                keyword.sprite = realUE.sprite;
                keyword.KeywordType = KeywordType.Effect;

                keywords.Add(keyword);
            }

            foreach (BaseStatusEffect se in this.unit.statusEffects)
            {
                Keyword keyword = new Keyword();
                keyword.keyword = se.getIDForDescription();

                if (this.keywordsToExcludeInStatus.Contains(keyword.keyword.ToLower()))
                {
                    continue;
                }

                keyword.description = se.description;
                keyword.sprite = se.sprite;
                keyword.KeywordType = KeywordType.Status;

                // Stack counts are copied only for stacking statuses; other statuses keep the
                // keyword's default stacks.
                if (!se.noStacks)
                {
                    keyword.stacks = se.stack;
                }



                keywords.Add(keyword);
            }


            // Keywords found in the description are expanded one level right here and go straight
            // into descKeywords, so the later nested pass never sees them.
            string unitLocalizedDescription = ((BaseUnit)this.unit).localizedDescription;
            if (!string.IsNullOrEmpty(unitLocalizedDescription))
            {
                List<Keyword> nestKeywords = ReferenceManager.instance.keywordManager.getKeywordsFromString(unitLocalizedDescription);
                foreach (Keyword keyword in nestKeywords)
                {
                    if (this.keywordsToExcludeInDescription.Contains(keyword.keyword.ToLower()))
                    {
                        continue;
                    }

                    keyword.KeywordType = KeywordType.Effect;
                    descKeywords.Add(keyword);

                    List<Keyword> nested = ui.GetNestedKeywords(keyword);
                    foreach (Keyword subKeyword in nested)
                    {
                        if (this.keywordsToExcludeInDescription.Contains(subKeyword.keyword.ToLower()))
                        {
                            continue;
                        }

                        subKeyword.KeywordType = KeywordType.Effect;
                        descKeywords.Add(subKeyword);
                    }
                }
            }


            // Requires the cell to be a HOMMHex. Effects with an empty keyword ID add nothing; the
            // others are looked up by ID and carry the effect's special text.
            foreach (CellEffectInterface effect in ((HOMMHex)this.cell).effects)
            {
                if (effect.getKeywordID() == "")
                {
                    continue;
                }

                Keyword keyword = ReferenceManager.instance.keywordManager.getKeywordByID(effect.getKeywordID());
                keyword.KeywordType = KeywordType.Cell;
                keyword.specialText = effect.getSpecialText();
                keywords.Add(keyword);
            }
            descKeywords.AddRange(keywords);

        }
        else
        {
            foreach (CellEffectInterface effect in ((HOMMHex)this.cell).effects)
            {
                if (effect.getKeywordID() == "")
                {
                    continue;
                }

                Keyword keyword = ReferenceManager.instance.keywordManager.getKeywordByID(effect.getKeywordID());
                keyword.KeywordType = KeywordType.Cell;
                keyword.specialText = effect.getSpecialText();
                keywords.Add(keyword);
            }
            descKeywords.AddRange(keywords);
        }



            // For each collected keyword, its nested keywords are filtered with the list matching
            // the parent's type: effect, status, none for cell, or the description list otherwise.
            // They are added as Regular.
            foreach (Keyword keyword in keywords)
            {
            List<Keyword> nested = ui.GetNestedKeywords(keyword);

            List<string> keywordsToExclude = keywordsToExcludeInDescription;
            if (keyword.KeywordType == KeywordType.Effect)
            {
                keywordsToExclude = keywordsToExcludeInEffects;
            }
            else if(keyword.KeywordType == KeywordType.Status)
            {
                keywordsToExclude = keywordsToExcludeInStatus;
            }
            else if(keyword.KeywordType == KeywordType.Cell)
            {
                keywordsToExclude = new List<string>();
            }
            foreach (Keyword subKeyword in nested)
            {
                 
                if (keywordsToExclude.Contains(subKeyword.keyword.ToLower()))
                {
                    continue;
                }

                subKeyword.KeywordType = KeywordType.Regular;
                descKeywords.Add(subKeyword);
            }

        }

        // Fixed keywords get stacks of -1 and join keywords, so they reach descKeywords only in
        // the final AddRange, after the nested entries.
        foreach (Keyword keyword in ui.FixedKeywords)
        {
            keyword.stacks = -1;
            keywords.Add(keyword);
        }

        descKeywords.AddRange(keywords);

        foreach (Keyword keyword in descKeywords)
        {
            ui.addKeyword(keyword);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
