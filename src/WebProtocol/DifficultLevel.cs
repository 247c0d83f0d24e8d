namespace WebProtocol
{
    /// <summary>
    /// Dungeon difficulty as the server counts it; the same numbers as DungeonType.
    /// </summary>
    public enum DifficultLevel
    {
        Easy = 0,
        Normal,
        Hard
    }
}
