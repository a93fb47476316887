namespace Acme.Localization.Enums
{
    /// <summary>
    /// How a label writes its text: as it is, in upper or in lower case.
    /// </summary>
    public enum TextCase
    {
        Normal,
        Upper,
        Lower
    }
}
