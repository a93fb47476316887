namespace Push.Local
{
    /// <summary>
    /// Fixed push ids, sent to the native side as ints.
    /// </summary>
    public enum LocalPushIDs
    {
        None = 0
    }
}
