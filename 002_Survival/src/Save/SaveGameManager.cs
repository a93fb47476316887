namespace Save
{
    /// <summary>
    /// Which save game is played; sandbox mode keeps its own raft and turns off wear and costs.
    /// </summary>
    public class SaveGameManager
    {
        public static bool SandboxEnabled { get; set; }
    }
}
