// implemented by every script that reads its state from the saved game and writes it back
public interface IDataPersistence
{
    void LoadData(GameData data);

    void SaveData(GameData data);

    // scripts with a higher priority load their data first
    int LoadPriority();
}
