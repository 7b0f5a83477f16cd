/// <summary>
/// Serializable difficulty modifier identified only by its name.
/// </summary>
[System.Serializable]
public class DifficultyModData
{
	public string name;
}
