using TMPro;
using UnityEngine;

public class VersionManager : MonoBehaviour, IDataPersistence
{
    public string versionValue = "";
    public string saveCreationVersion = "";

    void Start()
    {
        #if UNITY_STANDALONE
            if (PlayerPrefs.GetInt("showVersion", -1) == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }

            string extra = "";

            versionValue = Application.version + extra;
            string versionString = "Build V" + versionValue;

            GetComponent<TextMeshPro>().text = versionString;
        #endif
    }

    public void NewGameStarted()
    {
        saveCreationVersion = versionValue;
    }

    public void LoadData(GameData data)
    {
    }

    public void SaveData(GameData data)
    {
        data.applicationVersion = versionValue;

        if (saveCreationVersion != "")
        {
            data.createdWithVersion = saveCreationVersion;
        }

    }

    public int LoadPriority()
    {
        return 0;
    }
}
