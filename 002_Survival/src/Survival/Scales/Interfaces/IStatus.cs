namespace Survival.Scales.Interfaces
{
    /// <summary>
    /// A player status (health, hunger, thirst) with its value, limit and regeneration.
    /// </summary>
    public interface IStatus
    {
        string Uid { get; }
        int Value { get; }
        int Start { get; }
        int Maximum { get; set; }
        int Regenerate { get; set; }
        void SetValue(int value);
    }
}
