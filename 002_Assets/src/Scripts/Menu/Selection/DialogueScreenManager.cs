/*
 * Starts a per-character conversation once save data is applied, and returns to the menu when it
 * ends. The title is the character type name, a slash, and the Lua variable built from the
 * lowercased type plus _dialogue_unlock. For Echo with a value of 2, the title is Echo/2.
 */
using System;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Lua;
using UnityEngine;
using UnityEngine.Serialization;


public class DialogueScreenManager : MonoBehaviour
{
    void Start()
    {
        SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
    }

    private void SaveSystemOnsaveDataApplied()
    {
        SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        
        var currentCharacterName = ReferenceManager.instance.playerManager.characterType.ToString();

        var dialogueUnlock = DialogueLua.GetVariable((currentCharacterName.ToLower() + "_dialogue_unlock")).asInt;

        DialogueManager.StartConversation(currentCharacterName + "/" + dialogueUnlock.ToString(), gameObject.transform );
    }

    public void OnConversationEnd()
    {
        
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.MenuScreen,measureTimePlayed: false);
    }
    
}
