using Survival.Scales.Characteristics;

namespace Survival.Scales.Interfaces
{
    /// <summary>
    /// A player characteristic: its bounds, value and current named state.
    /// </summary>
    public interface ICharacteristic
    {
        string Name { get; }
        int Value { get; }
        int Min { get; }
        int Max { get; }
        Interval CurrentState { get; }
        void Change(ChangesData data);
    }
}
