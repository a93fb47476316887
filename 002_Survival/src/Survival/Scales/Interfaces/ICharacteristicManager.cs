namespace Survival.Scales.Interfaces
{
    /// <summary>
    /// Owns the player's characteristics: creates, loads, saves and changes them.
    /// </summary>
    public interface ICharacteristicManager
    {
        void New();
        void Load();
        void Save();
        void Change(string uid, ChangesData data);
        void AddCharacteristic(string uid, int value);
        ICharacteristic GetCharacteristic(string uid);
        string GetAllInfo();
    }
}
