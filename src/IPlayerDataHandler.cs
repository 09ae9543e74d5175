/// <summary>
/// Implemented by PlayerData, which reads and writes its fields through SaveSystem keys.
/// </summary>
public interface IPlayerDataHandler
{
    void LoadData();
    void SaveData();
}
