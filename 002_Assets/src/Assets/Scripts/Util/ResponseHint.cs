/*
 * Drives a hover tooltip for one player response slot of the current Dialogue System conversation.
 * The slot is chosen by responseNum. On enable the hint is read from the "hint" field of the
 * response's destination entry, localized and keyword-underlined, then written into hintText.
 * Update keeps closing the box while the slot has no response, no hint or no text. The pointer
 * handlers open the box only when there is text to show.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ResponseHint : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    public int responseNum;
    public TextMeshPro hintText;
    public GameObject messageBox;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        if (DialogueManager.currentConversationState == null) return;
        // The slot index can exceed the number of responses on offer; for example, slot 2 with
        // only two responses hides the box and leaves hintText unchanged.
        if (DialogueManager.currentConversationState.pcResponses.Length <= responseNum)
        {
            messageBox.SetActive(false);
            return;
        }
        var response = DialogueManager.currentConversationState.pcResponses[responseNum];
        var displayText = response.formattedText.text;  // Note: You could also get response.destinationEntry.ConversationTitle.
        var hint = Field.LookupValue(response.destinationEntry.fields, "hint");
        if (hint == "")
        {
            messageBox.SetActive(false);
            return;
        }
        // The hint value is used as a key into the "battlemod_local" table, and
        // underlineKeywordsInString then marks the keywords in the localized result.
        var localizedText = LocalHelper.GetLocalizedTextInTable(hint, "battlemod_local");
        var hintFormatted = ReferenceManager.instance.keywordManager.underlineKeywordsInString(localizedText);
        hintText.text = hintFormatted;
    }

    // Update is called once per frame
    void Update()
    {
        // This repeats the OnEnable checks every frame, so the box closes even while hovered if
        // the conversation moves on to fewer responses or to a response with an empty hint.
        if (DialogueManager.currentConversationState == null) return;
        if (DialogueManager.currentConversationState.pcResponses.Length <= responseNum)
        {
            messageBox.SetActive(false);
            return;
        }
        if (DialogueManager.currentConversationState.pcResponses.Length > 0)
        {
            var response = DialogueManager.currentConversationState.pcResponses[responseNum];
            var displayText = response.formattedText.text;  
            var hint = Field.LookupValue(response.destinationEntry.fields, "hint");
            if (hint == "")
            {
                messageBox.SetActive(false);
                return;
            }
        }
        
        if (string.IsNullOrEmpty(hintText.text)) messageBox.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Without this check, hovering an empty slot would open a blank box.
        if (string.IsNullOrEmpty(hintText.text)) return;
        messageBox.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        messageBox.SetActive(false);
    }
}
