namespace Survival.Widgets.Enums
{
    /// <summary>
    /// Status that a restore button of the HUD refills.
    /// </summary>
    public enum RestoringType
    {
        Hunger,
        Thirst,
        Health
    }
}
