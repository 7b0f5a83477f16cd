/*
 * Lets a menu button replay a character conversation once it is unlocked. On enable it compares
 * dialogueNum with the character's Lua unlock counter; clicking starts the conversation and tells
 * the echo manager when it starts and ends.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public class ConvButtonController : MonoBehaviour
{
    public CharacterSelectButton characterBtn;
    public int dialogueNum;
    public GameObject text;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        int unlockCount = DialogueLua.GetVariable(characterBtn.characterType.ToString().ToLower()+"_dialogue_unlock").asInt;
        // E.g. with an unlock count of 2, dialogueNum 2 and below are enabled and 3 is locked,
        // unless unlock_all is true.
        if (dialogueNum > unlockCount)
        {
            if (!DialogueLua.GetVariable("unlock_all").asBool)
            {
                GetComponent<Button>().interactable = false;
                text.SetActive(false);
                return;
            }
        }
        GetComponent<Button>().interactable = true;
        text.SetActive(true);

    }

    public void playConv()
    {
        // The conversation title uses the character type's original casing, while the unlock
        // variable name lower-cases it.
        DialogueManager.StartConversation(characterBtn.characterType.ToString()+"/"+dialogueNum.ToString(), gameObject.transform);
        ReferenceManager.instance.echoManager.convStarted();
    }

    public void OnConversationEnd(Transform actor)
    {
        ReferenceManager.instance.echoManager.convEnded();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
