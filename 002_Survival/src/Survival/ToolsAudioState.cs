namespace Survival
{
    /// <summary>
    /// The moment of a tool's use that a set of clips sounds at.
    /// </summary>
    public enum ToolsAudioState
    {
        Draw,
        Use,
        Hit
    }
}
