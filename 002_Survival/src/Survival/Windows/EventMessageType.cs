namespace Survival.Windows
{
    /// <summary>
    /// The kind of an EventMessage: a plain notice, the start or finish of something, a timer,
    /// a status or an alert.
    /// </summary>
    public enum EventMessageType
    {
        None,
        Start,
        Finish,
        Timer,
        Status,
        Alert
    }
}
