/*
 * A single instance outlives scene changes, and any later copy destroys its own object in Awake.
 * Each scene load and each profile switch reads the selected profile's file, or starts a new
 * GameData, then pushes it into the scene's IDataPersistence scripts in descending LoadPriority
 * order. SaveGame finds the same scripts again, lets each write into the shared GameData, stamps
 * it and writes it back as indented JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalvoLia.CLog.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the game data of the selected profile: loads it from disk into every IDataPersistence script of a
/// newly loaded scene, and collects it from them again when the game is saved.
/// </summary>
public class DataPersistenceManager : MonoBehaviour
{
    public string fileName = "data.game";

    private GameData gameData;
    private List<IDataPersistence> dataPersistenceObjects = new List<IDataPersistence>();
    private string selectedProfileId = "0";
    private CLogger logger;

    public static DataPersistenceManager instance { get; private set; }

    private void Awake()
    {
        // The first instance is kept, and a copy arriving with a later scene removes itself before
        // it can replace it.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        logger = CLogManager.Instance.GetLogger(this);
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        LoadGame();
    }

    /// <summary>
    /// For example, profile "0" with the default file name gives persistentDataPath/0/data.game.
    /// </summary>
    private string DataPath() => Path.Combine(Application.persistentDataPath, selectedProfileId, fileName);

    public void ChangeSelectedProfileId(string newProfileId)
    {
        selectedProfileId = newProfileId;
        LoadGame();
    }

    public void NewGame()
    {
        gameData = new GameData();
    }

    public void LoadGame()
    {
        string path = DataPath();
        // A missing file and JSON that parses to null both lead to a new game.
        gameData = File.Exists(path) ? JsonUtility.FromJson<GameData>(File.ReadAllText(path)) : null;
        if (gameData == null)
        {
            logger.Info("No data was found. Starting a new game.");
            NewGame();
        }

        // The list is rebuilt on every load, so scripts of the scene just loaded are included.
        dataPersistenceObjects = FindAllDataPersistenceObjects();
        foreach (IDataPersistence dataPersistenceObject in dataPersistenceObjects)
        {
            dataPersistenceObject.LoadData(gameData);
        }
    }

    public void SaveGame()
    {
        if (gameData == null)
        {
            logger.Warn("No data was found. A new game needs to be started before data can be saved.");
            return;
        }

        dataPersistenceObjects = FindAllDataPersistenceObjects();
        foreach (IDataPersistence dataPersistenceObject in dataPersistenceObjects)
        {
            dataPersistenceObject.SaveData(gameData);
        }
        // ToBinary keeps the local time in a long that DateTime.FromBinary turns back.
        gameData.lastUpdated = DateTime.Now.ToBinary();

        string path = DataPath();
        // The profile folder may not exist before its first save.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonUtility.ToJson(gameData, true));
    }

    private List<IDataPersistence> FindAllDataPersistenceObjects()
    {
        // FindObjectsOfType without its include-inactive flag skips inactive objects, so their
        // scripts neither load nor save.
        return FindObjectsOfType<MonoBehaviour>().OfType<IDataPersistence>()
            .OrderByDescending(dataPersistenceObject => dataPersistenceObject.LoadPriority()).ToList();
    }
}
