/*
 * Accumulates real play time in a persistent singleton and carries it through the save system with
 * LoadData and SaveData. Update adds unscaled frame time while counting is on, so pausing through
 * Time.timeScale alone does not stop it.
 */
using System;
using PixelCrushers;
using UnityEngine;

// Counts the play time of the current run; NavigationManager saves it (GameData.timeElapsedSeconds),
// the unlocks screen shows it, a new run resets it.
public class TimeElapsedManager : MonoBehaviour, IDataPersistence
{
    public static TimeElapsedManager instance { get; private set; }

    public float timeElapsedSeconds;
    public bool counting = true;

    protected virtual void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        if (counting)
        {
            timeElapsedSeconds += Time.unscaledDeltaTime;
        }
    }

    public string getTimeElapsed()
    {
        TimeSpan t = TimeSpan.FromSeconds(timeElapsedSeconds);
        // TotalHours is cast so that runs past a day keep counting hours: 90061 seconds gives
        // "25:01:01".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    public void LoadData(GameData data)
    {
        timeElapsedSeconds = data.timeElapsedSeconds;
    }

    public void SaveData(GameData data)
    {
        data.timeElapsedSeconds = timeElapsedSeconds;
    }

    public int LoadPriority()
    {
        return 0;
    }
}
