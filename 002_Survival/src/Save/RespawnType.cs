namespace Save
{
    /// <summary>
    /// How the player came into the current game.
    /// </summary>
    public enum RespawnType
    {
        NewGame,
        Respawn,
        PaidRespawn,
    }
}
