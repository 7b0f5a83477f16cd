/*
 * Spawns a key bearer in battles after act 3 has been beaten. Once the save data is applied, the
 * code checks the dialogue variables and the number of keys held. If a spawn is due, it waits for
 * the next player turn, spawns the bearer through the encounter script, and starts a dialogue the
 * first time one is seen.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;


public class SpawnKeyBearers : MonoBehaviour
{
    public GameObject keyBearer;
    void Start()
    {
        PixelCrushers.SaveSystem.saveDataApplied += SaveSystemOnsaveDataApplied;
    }

    private void SaveSystemOnsaveDataApplied()
    {
        // The handler removes itself, so the check runs only for the first save-data application
        // after Start.
        PixelCrushers.SaveSystem.saveDataApplied -= SaveSystemOnsaveDataApplied;
        if (DialogueLua.GetVariable("act3_beaten").asBool)
        {
            if (ReferenceManager.instance.playerManager.getKeysHeld() < 3)
            {
                // No bearer spawns when the keys held reach the act number; with actNum 2, holding
                // 2 keys returns here, while holding 1 key schedules a spawn.
                if (ReferenceManager.instance.playerManager.getKeysHeld() >= ReferenceManager.instance.gameManager.actNum)
                {
                    return;
                }
                ReferenceManager.instance.cellGrid.PlayerTurnStarted += CellGridOnPlayerTurnStarted;
            }
        }
    }

    private void CellGridOnPlayerTurnStarted(object sender, System.EventArgs e)
    {
        // Fires once: the handler unsubscribes before spawning, so only one bearer appears per
        // scheduling.
        ReferenceManager.instance.cellGrid.PlayerTurnStarted -= CellGridOnPlayerTurnStarted;
        SpawnEnemy x = ReferenceManager.instance.encounterScript.SpawnEnemy(keyBearer,false,ReferenceManager.instance.cellGrid.Cells,false,null,false,false);
        SoundEffectManager.instance.enemyInstantSpawn();
        x.Spawn();
        // The key_bearer_seen variable is set after the conversation starts, so the dialogue plays
        // only the first time.
        if (!DialogueLua.GetVariable("key_bearer_seen").asBool)
        {
            DialogueManager.StartConversation("key_bearer_seen", gameObject.transform);
            DialogueLua.SetVariable("key_bearer_seen", true);
        }
    }
}
