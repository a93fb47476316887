namespace Dialogs.Enums
{
    /// <summary>
    /// Telephone dialogs first show a take-call prompt; Default ones start with the first phrase.
    /// </summary>
    public enum DialogType
    {
        Default,
        Telephone
    }
}
