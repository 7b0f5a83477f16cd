/// <summary>
/// Serializable record of how many of one named enemy were spawned.
/// </summary>
[System.Serializable]
public class EnemiesSpawnedData
{
	public string enemyName;
	public int enemyCount;
}
