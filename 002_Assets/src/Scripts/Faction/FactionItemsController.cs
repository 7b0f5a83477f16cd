/*
 * Each time it is enabled, fills a card scroll view with the faction's cards and the artifact
 * panel with one entry per faction artifact. Artifacts that are available, or all artifacts when
 * unlock_all is set, get a detail entry; the rest get a locked placeholder. Disabling clears both,
 * so the faction must be set before each activation.
 */
using System.Linq;
using UnityEngine;
using TMPro;
using PixelCrushers.DialogueSystem;

public class FactionItemsController : MonoBehaviour
{
    public Card.CardFaction faction;
    public ScrollViewShowCards scrollViewCards;
    public Transform artifactPanel;
    public GameObject artifactPrefab;

    public GameObject lockedArtifactPrefab;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void OnEnable()
    {
        bool unlock_all = DialogueLua.GetVariable("unlock_all").asBool;
        // The second argument is true unless unlock_all is set.
        scrollViewCards.addCardsListOverview(ReferenceManager.instance.cardManager.getFactionCards(faction, false), !unlock_all);
        foreach (var item in ReferenceManager.instance.shipManager.getFactionArtifacts(faction, false))
        {
            // Availability is checked by whether the artifact's GameObject is in the ship
            // manager's availableArtifactsPrefabs list.
            if (unlock_all || ReferenceManager.instance.shipManager.availableArtifactsPrefabs.Contains(item.gameObject))
            {
                GameObject artifact = Instantiate(artifactPrefab, Vector3.zero, Quaternion.identity);
                // Assigning transform.parent keeps world scale, which can change the local scale;
                // the local scale is reset to 1 below.
                artifact.transform.parent = artifactPanel.transform;
                ArtifactFullDescriptionUI artifactUI = artifact.GetComponent<ArtifactFullDescriptionUI>();
                artifactUI.artifactDetails = item.artifactDetails;
                // The internal name is written before fillDetails so the UI is filled with it in
                // place.
                artifactUI.artifactDetails.internalName = item.getInternalID();
                artifactUI.fillDetails();
                artifact.transform.localScale = new Vector3(1,1,1);
            }
            else{
                GameObject artifact = Instantiate(lockedArtifactPrefab, Vector3.zero, Quaternion.identity);
                artifact.transform.parent = artifactPanel.transform;
                artifact.transform.localScale = new Vector3(1,1,1);
            }
        }
    }

    public void OnDisable()
    {
        scrollViewCards.clearView();

        // Destroy is deferred to the end of the frame, so removing children while enumerating them
        // does not break the loop.
        foreach (Transform child in artifactPanel.transform) {
            Destroy(child.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
