/*
 * Fills a detail view for one artifact from artifactDetails: the localized name and description,
 * its sprite, and the keyword entries taken from the prefab's fixed keywords and the description
 * text. fillDetails must be called after artifactDetails is set, because Start does nothing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ArtifactFullDescriptionUI : MonoBehaviour
{
    public SpriteRenderer sprite;
    public TextMeshPro description;
    public TextMeshPro name;

    public ShipManager.ArtifactDetails artifactDetails;

    void Start()
    {
        
    }

    public void fillDetails()
    {
        string internalDescription = LocalHelper.GetLocalizedTextInTable(artifactDetails.internalName, "artifact_local");

        KeywordsUIManager keywordManager = GetComponent<KeywordsUIManager>();

        // Load fixed keywords
        List<Keyword> fixedKeywords = ReferenceManager.instance.shipManager.GetArtifactPrefab(artifactDetails.internalName).FixedKeywords;
        // Clearing first keeps repeated calls from stacking keywords left over from an earlier
        // artifact.
        keywordManager.FixedKeywords.Clear();

        keywordManager.FixedKeywords.AddRange(fixedKeywords);

        keywordManager.addKeywords(internalDescription);

        name.text = LocalHelper.GetLocalizedTextInTable(artifactDetails.internalName, "artifact_name_local");

        // The displayed text has its keywords underlined, while the plain localized text is what
        // feeds addKeywords above.
        this.description.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(internalDescription);
        sprite.sprite = artifactDetails.sprite;
    }

    void Update()
    {
        
    }
}
